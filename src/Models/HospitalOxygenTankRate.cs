/*
 * Stores one reading for an oxygen tank: the measured value, an optional file URL and a ratio. It
 * also carries the usual insertion and soft-delete audit fields.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class HospitalOxygenTankRate
    {
        public int ID { get; set; }
        public int HospitalOxygenTankID { get; set; }
        public double OxygenReadingValue { get; set; }
        public string OxygenFileUrl { get; set; }
        /// <summary>
        /// The ratio is stored next to the reading rather than computed here. Any link to the
        /// tank's capacity bounds lives outside this class.
        /// </summary>
        public double OxygenRatio { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual HospitalOxygenTank HospitalOxygenTank { get; set; }
    }
}
