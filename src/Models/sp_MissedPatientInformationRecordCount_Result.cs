/*
 * Flat patient-visit row whose members are identical to
 * sp_MissedPatientDoctorTransactionList_Result. The two are separate types, so values must be
 * copied field by field between them.
 */
using System;

namespace Re3ayaApp.Models
{
    public class sp_MissedPatientInformationRecordCount_Result
    {
        public int PatientVisitID { get; set; }
        public string FullName { get; set; }
        public string Age { get; set; }
        public string Mobile { get; set; }
        public string Sex { get; set; }
        /// <summary>
        /// RegistrationDate is non-nullable and always has a value, unlike the latest residence
        /// time.
        /// </summary>
        public System.DateTime RegistrationDate { get; set; }
        public string RegisterDoctor { get; set; }
        public string IsVentilatorNeeded { get; set; }
        public string Diagnose { get; set; }
        public string MedicalCare { get; set; }
        public string OxygenLevel { get; set; }
        public string BedNo { get; set; }
        public string VentilatorNo { get; set; }
        public Nullable<System.DateTime> LastPatientVisitResidenceInsertionTime { get; set; }
        public string LastPatientVisitResidenceDoctorName { get; set; }
        /// <summary>
        /// IsRegisted and IsConfirmed are nullable, so null is distinct from false.
        /// </summary>
        public Nullable<bool> IsRegisted { get; set; }
        public Nullable<bool> IsConfirmed { get; set; }
    }
}
