/*
 * Holds one patient state row with the state id and title, an optional oxygen level, a medical
 * description, the doctor id and a medical file URL.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class fn_GetPatientVisitLastStateInfo_Result
    {
        public int PatientStateID { get; set; }
        public string PatientState { get; set; }
        public Nullable<int> OxygenLevel { get; set; }
        public string MedicalDescription { get; set; }
        public int DoctorID { get; set; }
        public string MedicalFileUrl { get; set; }
    }
}
