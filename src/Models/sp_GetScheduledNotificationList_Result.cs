/*
 * Flat record of a notification time and type, with an optional visit id, medical-record id and
 * two optional integer parameters; only NotificationTypeID always holds a value.
 */
using System;

namespace Re3ayaApp.Models
{
    public class sp_GetScheduledNotificationList_Result
    {
        public Nullable<System.DateTime> NotificationTime { get; set; }
        public int NotificationTypeID { get; set; }
        public Nullable<int> PatientVisitID { get; set; }
        public Nullable<int> PatientVisitMedicalRecordID { get; set; }
        public Nullable<int> Parameter1 { get; set; }
        public Nullable<int> Parameter2 { get; set; }
    }
}
