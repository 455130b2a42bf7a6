/*
 * Represents a hospital with its name, address, logo URL and coordinates, and gathers its users,
 * oxygen tanks, rooms, shifts, ventilators and patient visits. The constructor starts each
 * collection as an empty set. Here the insertion date is nullable, unlike in the bed and doctor
 * records. Removal is a soft delete through IsDeleted and its deletion fields.
 */
namespace Re3ayaApp.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class Hospital
    {
        public Hospital()
        {
            this.AspNetUsers = new HashSet<AspNetUser>();
            this.HospitalOxygenTanks = new HashSet<HospitalOxygenTank>();
            this.HospitalRooms = new HashSet<HospitalRoom>();
            this.HospitalShifts = new HashSet<HospitalShift>();
            this.HospitalVentilators = new HashSet<HospitalVentilator>();
            this.PatientVisits = new HashSet<PatientVisit>();
        }
    
        public int ID { get; set; }
        public string HospitalName { get; set; }
        public string HospitalAddress { get; set; }
        public string HospitalLogoUrl { get; set; }
        /// <summary>
        /// Longitude and Latitude are kept as strings, so any numeric use needs parsing and must
        /// handle text that is not a valid number.
        /// </summary>
        public string Longitude { get; set; }
        public string Latitude { get; set; }
        public string UserId { get; set; }
        public Nullable<System.DateTime> InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual ICollection<AspNetUser> AspNetUsers { get; set; }
        public virtual ICollection<HospitalOxygenTank> HospitalOxygenTanks { get; set; }
        public virtual ICollection<HospitalRoom> HospitalRooms { get; set; }
        public virtual ICollection<HospitalShift> HospitalShifts { get; set; }
        public virtual ICollection<HospitalVentilator> HospitalVentilators { get; set; }
        public virtual ICollection<PatientVisit> PatientVisits { get; set; }
    }
}
