/*
 * Carries one notification row with its key, type and title, the id, name, job title and picture
 * of both the notifier and the receiver, reading and hiding times, and up to six title parts. The
 * related patient visit, patient and hospital ids are nullable, so a row need not point at a
 * visit.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class fn_GetNotificationList_Result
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
        /// <summary>
        /// Time is given several ways. NotificationTime and NotificationDateTime are required,
        /// while the split NotificationDate and NotificationInsertionTime are nullable, so code
        /// that must have a value can rely only on the required pair.
        /// </summary>
        public System.DateTime NotificationTime { get; set; }
        public Nullable<System.DateTime> ReadingTime { get; set; }
        public Nullable<System.DateTime> HiddenTime { get; set; }
        public Nullable<int> PatientVisitID { get; set; }
        public string NotificationTitle1 { get; set; }
        public string NotificationTitle2 { get; set; }
        public string NotificationTitle3 { get; set; }
        public string NotificationTitle4 { get; set; }
        public string NotificationTitle5 { get; set; }
        public string NotificationTitle6 { get; set; }
        public Nullable<System.DateTime> NotificationDate { get; set; }
        public Nullable<System.TimeSpan> NotificationInsertionTime { get; set; }
        public System.DateTime NotificationDateTime { get; set; }
        public Nullable<int> PatientID { get; set; }
        public Nullable<int> CancelUserHospitalID { get; set; }
        public Nullable<int> PatientVisitHospitalID { get; set; }
    }
}
