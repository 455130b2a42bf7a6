/*
 * Flat per-hospital dashboard record with two missed-record counts and, for ICU and waiting
 * patients, the min and max entries, each given as patient id, visit id, time and a period value.
 */
using System;

namespace Re3ayaApp.Models
{
    public class sp_HospitalMedicalDashboard_Result
    {
        public int HospitalID { get; set; }
        public Nullable<int> MissedPatientInformationRecordCount { get; set; }
        public Nullable<int> MissedPatientDoctorTransactionCount { get; set; }
        /// <summary>
        /// Every field except HospitalID is nullable, so any of these may be absent; test HasValue
        /// before use.
        /// </summary>
        public Nullable<int> MinICUPatientID { get; set; }
        public Nullable<int> MinICUPatientVisitID { get; set; }
        public Nullable<System.DateTime> MinICUPatientTime { get; set; }
        /// <summary>
        /// The period values are plain ints, and nothing in this type states their unit.
        /// </summary>
        public Nullable<int> LatestICUPatientPeriod { get; set; }
        public Nullable<int> MaxICUPatientID { get; set; }
        public Nullable<int> MaxICUPatientVisitID { get; set; }
        public Nullable<System.DateTime> MaxICUPatientTime { get; set; }
        public Nullable<int> OldestICUPatientPeriod { get; set; }
        public Nullable<int> MinWaitingPatientID { get; set; }
        public Nullable<int> MinWaitingPatientVisitID { get; set; }
        public Nullable<System.DateTime> MinWaitingPatientTime { get; set; }
        public Nullable<int> LatestWaitingPatientPeriod { get; set; }
        public Nullable<int> MaxWaitingPatientID { get; set; }
        public Nullable<int> MaxWaitingPatientVisitID { get; set; }
        public Nullable<System.DateTime> MaxWaitingPatientTime { get; set; }
        public Nullable<int> OldestWaitingPatientPeriod { get; set; }
    }
}
