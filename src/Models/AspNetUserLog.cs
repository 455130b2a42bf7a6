/*
 * Stores one entry in a user's activity log, with the activity type, the points awarded, when it
 * happened, and the optional ids of the patient visit, residence, medical record or parameter it
 * concerns.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class AspNetUserLog
    {
        public long ID { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// Points are stored on each entry, apart from ActivityType.PointCount.
        /// </summary>
        public int PointCount { get; set; }
        public int ActivityTypeID { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public Nullable<int> PatientVisitID { get; set; }
        public Nullable<int> PatientVisitResidenceID { get; set; }
        public Nullable<int> PatientVisitMedicalRecordID { get; set; }
        public Nullable<int> ParameterID { get; set; }
    
        public virtual ActivityType ActivityType { get; set; }
        public virtual AspNetUser AspNetUser { get; set; }
    }
}
