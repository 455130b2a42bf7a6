/*
 * Holds one diagnosis row with its title, a nullable checked flag and the patient visit it relates
 * to.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class fn_GetDiagnoseWithPatientVisit_Result
    {
        public int ID { get; set; }
        public string DiagnoseTitle { get; set; }
        public Nullable<bool> IsChecked { get; set; }
        public Nullable<int> PatientVisitID { get; set; }
    }
}
