/*
 * Flat record of one user notification: its type and title name, the notifier and receiver with
 * names, job titles and images, the read and hidden times, six title slots, and related patient,
 * visit and hospital ids.
 */
using System;

namespace Re3ayaApp.Models
{
    public class sp_GetUserNotificationList_Result
    {
        public int UserNotificationID { get; set; }
        public System.Guid NotificationKey { get; set; }
        public int NotificationTypeID { get; set; }
        public string NotificationTitleName { get; set; }
        public string NotifierUserId { get; set; }
        public string NotifierUserName { get; set; }
        public string NotifierJobTitle { get; set; }
        public string NotifierImageProfileUrl { get; set; }
        public string RecieverUserId { get; set; }
        public string RecieverUserName { get; set; }
        public string RecieverJobTitle { get; set; }
        public string RecieverImageProfileUrl { get; set; }
        public System.DateTime NotificationTime { get; set; }
        /// <summary>
        /// A null ReadingTime or HiddenTime means no time is recorded for that step.
        /// </summary>
        public Nullable<System.DateTime> ReadingTime { get; set; }
        public Nullable<System.DateTime> HiddenTime { get; set; }
        public Nullable<int> PatientVisitID { get; set; }
        public string NotificationTitle1 { get; set; }
        public string NotificationTitle2 { get; set; }
        public string NotificationTitle3 { get; set; }
        public string NotificationTitle4 { get; set; }
        public string NotificationTitle5 { get; set; }
        public string NotificationTitle6 { get; set; }
        /// <summary>
        /// The time appears as a nullable NotificationDate plus NotificationInsertionTime, and
        /// again as a non-nullable NotificationDateTime; nothing here keeps them in step.
        /// </summary>
        public Nullable<System.DateTime> NotificationDate { get; set; }
        public Nullable<System.TimeSpan> NotificationInsertionTime { get; set; }
        public System.DateTime NotificationDateTime { get; set; }
        /// <summary>
        /// Each related id is nullable, so a notification need not refer to a patient or hospital.
        /// </summary>
        public Nullable<int> PatientID { get; set; }
        public Nullable<int> CancelUserHospitalID { get; set; }
        public Nullable<int> PatientVisitHospitalID { get; set; }
    }
}
