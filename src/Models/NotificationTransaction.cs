/*
 * Records one notification sent from a notifier user to a receiver user, typed by
 * NotificationTypeID and keyed by a Guid. Read and hidden times track what the receiver did with
 * it, and optional ids tie it to a visit, a residence or a medical record.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class NotificationTransaction
    {
        public int ID { get; set; }
        public System.Guid NotificationKey { get; set; }
        public int NotificationTypeID { get; set; }
        public string NotifierUserId { get; set; }
        public string NotificationRecieverUserId { get; set; }
        public System.DateTime NotificationTime { get; set; }
        /// <summary>
        /// These times are nullable, so null means that the reading or hiding has not been recorded
        /// for this row.
        /// </summary>
        public Nullable<System.DateTime> ReadingTime { get; set; }
        public Nullable<System.DateTime> HiddenTime { get; set; }
        public System.DateTime InsertionDate { get; set; }
        /// <summary>
        /// Each link is optional, so one notification may refer to any of a visit, a residence or a
        /// medical record, or to none of them.
        /// </summary>
        public Nullable<int> PatientVisitID { get; set; }
        public Nullable<int> PatientVisitResidenceID { get; set; }
        public Nullable<int> PatientVisitMedicalRecordID { get; set; }
        public Nullable<int> Parameter1 { get; set; }
        public Nullable<int> Parameter2 { get; set; }
    
        public virtual NotificationType NotificationType { get; set; }
    }
}
