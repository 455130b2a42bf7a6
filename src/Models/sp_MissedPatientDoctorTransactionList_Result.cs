/*
 * Flat patient-visit row: name, age, mobile, sex, registration date and doctor, care details, bed
 * and ventilator numbers, the latest residence entry, and two nullable flags.
 */
using System;

namespace Re3ayaApp.Models
{
    public class sp_MissedPatientDoctorTransactionList_Result
    {
        public int PatientVisitID { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// Age, Sex and IsVentilatorNeeded are strings, so numeric or boolean checks need parsing
        /// first.
        /// </summary>
        public string Age { get; set; }
        public string Mobile { get; set; }
        public string Sex { get; set; }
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
        public Nullable<bool> IsRegisted { get; set; }
        public Nullable<bool> IsConfirmed { get; set; }
    }
}
