/*
 * Links a visit to one diagnosis chosen by a doctor; a visit with several diagnoses has several of
 * these rows. It carries insertion and soft-delete audit fields.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class PatientVisitDiagnose
    {
        /// <summary>
        /// The row holds no text of its own. The diagnosis content comes through DiagnoseID.
        /// </summary>
        public int ID { get; set; }
        public int DoctorID { get; set; }
        public int DiagnoseID { get; set; }
        public int PatientVisitID { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual Diagnose Diagnose { get; set; }
        public virtual Doctor Doctor { get; set; }
        public virtual PatientVisit PatientVisit { get; set; }
    }
}
