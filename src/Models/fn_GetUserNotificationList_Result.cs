/*
 * Describes one notification from a notifier to a receiver, with its type name, message,
 * redirection URL, icon and image type. It carries the sender's and receiver's name, job title and
 * picture, plus reading, hiding and insertion times.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class fn_GetUserNotificationList_Result
    {
        public int NotificationTransactionID { get; set; }
        public int NotificationTypeID { get; set; }
        public string NotifierUserId { get; set; }
        public string NotificationRecieverUserId { get; set; }
        public Nullable<System.DateTime> ReadingTime { get; set; }
        public Nullable<System.DateTime> HiddenTime { get; set; }
        public System.DateTime InsertionDate { get; set; }
        /// <summary>
        /// Parameter1 and Parameter2 are plain nullable integers with no meaning fixed by this
        /// type, so check them for null before use.
        /// </summary>
        public Nullable<int> Parameter1 { get; set; }
        public Nullable<int> Parameter2 { get; set; }
        public string NotificationTypeName { get; set; }
        public string NotificationTypeMessage { get; set; }
        public string RedirectionPageUrl { get; set; }
        public string NotificationIcon { get; set; }
        public byte NotificationImageType { get; set; }
        public string SenderJobTitle { get; set; }
        public string SenderFullName { get; set; }
        public string SenderImageUrl { get; set; }
        public string RecieverJobTitle { get; set; }
        public string RecieverFullName { get; set; }
        public string RecieverImageUrl { get; set; }
    }
}
