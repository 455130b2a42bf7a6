/*
 * Represents a doctor record linked to a user account, together with the user id, the insertion
 * date and soft-delete fields. It gathers the doctor's attendance logs, shifts, patient visits,
 * attachments, diagnoses and medical records. The constructor gives each of these collections an
 * empty set, so a new instance can take related items at once.
 */
namespace Re3ayaApp.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class Doctor
    {
        public Doctor()
        {
            this.AttendanceLogs = new HashSet<AttendanceLog>();
            this.DoctorShifts = new HashSet<DoctorShift>();
            this.PatientVisits = new HashSet<PatientVisit>();
            this.PatientVisitAttachments = new HashSet<PatientVisitAttachment>();
            this.PatientVisitDiagnoses = new HashSet<PatientVisitDiagnose>();
            this.PatientVisitMedicalRecords = new HashSet<PatientVisitMedicalRecord>();
        }
    
        public int ID { get; set; }
        public string DoctorUserId { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        /// <summary>
        /// IsDeleted flags the row as removed without deleting it, and it is paired with the
        /// nullable deletion date and the deleting user's id.
        /// </summary>
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual AspNetUser AspNetUser { get; set; }
        public virtual ICollection<AttendanceLog> AttendanceLogs { get; set; }
        public virtual ICollection<DoctorShift> DoctorShifts { get; set; }
        public virtual ICollection<PatientVisit> PatientVisits { get; set; }
        public virtual ICollection<PatientVisitAttachment> PatientVisitAttachments { get; set; }
        public virtual ICollection<PatientVisitDiagnose> PatientVisitDiagnoses { get; set; }
        public virtual ICollection<PatientVisitMedicalRecord> PatientVisitMedicalRecords { get; set; }
    }
}
