/*
 * Describes an oxygen tank that belongs to one hospital and one tank type, with a capacity range.
 * It collects the tank's readings through HospitalOxygenTankRates. Each reading row points back
 * here through HospitalOxygenTankID, and the tank's own foreign keys are HospitalID and
 * OxygenTankTypeID.
 */
namespace Re3ayaApp.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class HospitalOxygenTank
    {
        public HospitalOxygenTank()
        {
            this.HospitalOxygenTankRates = new HashSet<HospitalOxygenTankRate>();
        }
    
        public int ID { get; set; }
        public int HospitalID { get; set; }
        public string OxygenTankTitle { get; set; }
        public int OxygenTankTypeID { get; set; }
        /// <summary>
        /// These are the capacity bounds as plain doubles. This class does not enforce that the
        /// minimum is less than or equal to the maximum.
        /// </summary>
        public double OxygenMinCapacity { get; set; }
        public double OxygenMaxCapacity { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual Hospital Hospital { get; set; }
        public virtual OxygenTankType OxygenTankType { get; set; }
        public virtual ICollection<HospitalOxygenTankRate> HospitalOxygenTankRates { get; set; }
    }
}
