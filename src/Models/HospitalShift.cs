/*
 * Defines a named working shift for one hospital, with a prefix and a daily time window. Doctor
 * shift assignments hang off it through DoctorShifts.
 */
namespace Re3ayaApp.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class HospitalShift
    {
        public HospitalShift()
        {
            this.DoctorShifts = new HashSet<DoctorShift>();
        }
    
        public int ID { get; set; }
        public string Name { get; set; }
        public string Prefix { get; set; }
        public int HospitalID { get; set; }
        /// <summary>
        /// These are times of day with no date. Nothing here requires TimeFrom to be earlier than
        /// TimeTo, so a window that crosses midnight, for example 22:00 to 06:00, can be stored as
        /// it is.
        /// </summary>
        public System.TimeSpan TimeFrom { get; set; }
        public System.TimeSpan TimeTo { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public string UserId { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual ICollection<DoctorShift> DoctorShifts { get; set; }
        public virtual Hospital Hospital { get; set; }
    }
}
