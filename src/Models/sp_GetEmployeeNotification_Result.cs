/*
 * Flat record of one notification from a notifier user to a receiver, with type name, message,
 * redirect URL and icon, plus job title, full name and image URL for both sides.
 */
using System;

namespace Re3ayaApp.Models
{
    public class sp_GetEmployeeNotification_Result
    {
        public int NotificationTransactionID { get; set; }
        public int NotificationTypeID { get; set; }
        public string NotifierUserId { get; set; }
        public string NotificationRecieverUserId { get; set; }
        /// <summary>
        /// ReadingTime and HiddenTime stay null until set, while InsertionDate always holds a
        /// value.
        /// </summary>
        public Nullable<System.DateTime> ReadingTime { get; set; }
        public Nullable<System.DateTime> HiddenTime { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public Nullable<int> Parameter1 { get; set; }
        public Nullable<int> Parameter2 { get; set; }
        public string NotificationTypeName { get; set; }
        public string NotificationTypeMessage { get; set; }
        public string RedirectionPageUrl { get; set; }
        public string NotificationIcon { get; set; }
        /// <summary>
        /// NotificationImageType is a byte, so its range is 0 to 255.
        /// </summary>
        public byte NotificationImageType { get; set; }
        public string SenderJobTitle { get; set; }
        public string SenderFullName { get; set; }
        public string SenderImageUrl { get; set; }
        public string RecieverJobTitle { get; set; }
        public string RecieverFullName { get; set; }
        public string RecieverImageUrl { get; set; }
    }
}
