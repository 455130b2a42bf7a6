/*
 * Carries one bed row with its state and hospital, any patient and visit linked to it, and the
 * registering doctor. It also holds the latest residence and medical record details, the patient's
 * sex and age, and two required availability integers. The patient and visit fields are nullable,
 * so code reading them must allow missing values.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class fn_HospitalBedWithStateAvailability_Result
    {
        public int HospitalBedID { get; set; }
        public string HospitalBedNo { get; set; }
        public Nullable<int> HospitalEquipmentStateID { get; set; }
        public int BedHospitalID { get; set; }
        public string BedHospitalName { get; set; }
        public Nullable<bool> HospitalUsingAllowed { get; set; }
        public string HospitalBedStateTitle { get; set; }
        public string HospitalRoomNo { get; set; }
        public Nullable<int> PatientID { get; set; }
        public string PatientName { get; set; }
        public string PatientNo { get; set; }
        public Nullable<int> PatientVisitID { get; set; }
        public Nullable<int> PatientHospitalID { get; set; }
        public string PatientHospitalName { get; set; }
        public Nullable<int> LastPatientVisitResidenceHospitalID { get; set; }
        public string LastPatientVisitResidenceHospital { get; set; }
        public string RegisterDoctor { get; set; }
        public Nullable<bool> IsRegisted { get; set; }
        public Nullable<bool> IsConfirmed { get; set; }
        public Nullable<bool> IsVentilatorNeeded { get; set; }
        public string MedicalCare { get; set; }
        public string LastPatientVisitMedicalRecordStateTitle { get; set; }
        public string LastPatientVisitResidenceDoctorName { get; set; }
        public string LastPatientVisitMedicalRecordFileUrl { get; set; }
        /// <summary>
        /// Sex is a nullable bool, so it has three possible states, and this type does not fix what
        /// true and false mean.
        /// </summary>
        public Nullable<bool> Sex { get; set; }
        /// <summary>
        /// Age is a string, not a number, so arithmetic or numeric sorting needs parsing first,
        /// because sorting as text puts "10" before "9".
        /// </summary>
        public string Age { get; set; }
        public Nullable<System.DateTime> PatientVisitInsertionDate { get; set; }
        /// <summary>
        /// AvailableBed and NotAvailableBed are required integers on every row, so they can be read
        /// without null checks.
        /// </summary>
        public int AvailableBed { get; set; }
        public int NotAvailableBed { get; set; }
    }
}
