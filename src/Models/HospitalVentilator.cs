/*
 * Describes a ventilator unit in one hospital, identified by a number and a serial number. It
 * links to three kinds of rows: its equipment state history, the patient residences that assign it
 * through their nullable HospitalVentilatorID, and the per-visit ventilator assignments. Those
 * last two are separate routes by which a visit can be tied to this unit.
 */
namespace Re3ayaApp.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class HospitalVentilator
    {
        public HospitalVentilator()
        {
            // All three collections start as empty sets, so a new ventilator can have states or
            // assignments added without null checks.
            this.HospitalVentilatorStates = new HashSet<HospitalVentilatorState>();
            this.PatientVisitResidences = new HashSet<PatientVisitResidence>();
            this.PatientVisitVentilators = new HashSet<PatientVisitVentilator>();
        }
    
        public int ID { get; set; }
        public int HospitalID { get; set; }
        public string VentilatorNo { get; set; }
        public string VentilatorSerialNo { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual Hospital Hospital { get; set; }
        public virtual ICollection<HospitalVentilatorState> HospitalVentilatorStates { get; set; }
        public virtual ICollection<PatientVisitResidence> PatientVisitResidences { get; set; }
        public virtual ICollection<PatientVisitVentilator> PatientVisitVentilators { get; set; }
    }
}
