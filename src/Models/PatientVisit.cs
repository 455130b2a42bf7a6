/*
 * Represents one stay or visit of a patient at a hospital under a doctor. It runs from the
 * registration date to an optional discharge date with an outing reason. The visit is the parent
 * of six kinds of child rows: attachments, care entries, diagnoses, medical records, bed
 * residences and ventilator assignments. Each child carries PatientVisitID back to it, and several
 * also record the acting doctor. Like the other models, it uses IsDeleted with a date and user id
 * for deletion.
 */
namespace Re3ayaApp.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class PatientVisit
    {
        public PatientVisit()
        {
            // All six child collections start empty, so a newly built visit can have children
            // added before it is saved, without null checks.
            this.PatientVisitAttachments = new HashSet<PatientVisitAttachment>();
            this.PatientVisitCares = new HashSet<PatientVisitCare>();
            this.PatientVisitDiagnoses = new HashSet<PatientVisitDiagnose>();
            this.PatientVisitMedicalRecords = new HashSet<PatientVisitMedicalRecord>();
            this.PatientVisitResidences = new HashSet<PatientVisitResidence>();
            this.PatientVisitVentilators = new HashSet<PatientVisitVentilator>();
        }
    
        public int ID { get; set; }
        public int PatientID { get; set; }
        public int DoctorID { get; set; }
        public int HospitalID { get; set; }
        public System.DateTime RegistrationDate { get; set; }
        /// <summary>
        /// The discharge date and the outing reason id are both nullable. Nothing here requires
        /// them to be set together.
        /// </summary>
        public Nullable<System.DateTime> DischargeDate { get; set; }
        public Nullable<int> OutingReasonID { get; set; }
        /// <summary>
        /// This nullable bool can mean "not yet decided" (null), "needed" or "not needed".
        /// </summary>
        public Nullable<bool> IsVentilatorNeeded { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual Doctor Doctor { get; set; }
        public virtual Hospital Hospital { get; set; }
        public virtual Patient Patient { get; set; }
        public virtual ICollection<PatientVisitAttachment> PatientVisitAttachments { get; set; }
        public virtual ICollection<PatientVisitCare> PatientVisitCares { get; set; }
        public virtual ICollection<PatientVisitDiagnose> PatientVisitDiagnoses { get; set; }
        public virtual ICollection<PatientVisitMedicalRecord> PatientVisitMedicalRecords { get; set; }
        public virtual ICollection<PatientVisitResidence> PatientVisitResidences { get; set; }
        public virtual ICollection<PatientVisitVentilator> PatientVisitVentilators { get; set; }
    }
}
