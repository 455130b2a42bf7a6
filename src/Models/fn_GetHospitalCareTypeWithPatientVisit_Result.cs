/*
 * Holds one care type row with a title, a nullable checked flag and an optional related patient
 * visit.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class fn_GetHospitalCareTypeWithPatientVisit_Result
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public Nullable<bool> IsChecked { get; set; }
        public Nullable<int> PatientVisitID { get; set; }
    }
}
