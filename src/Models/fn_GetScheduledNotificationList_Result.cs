/*
 * Gives a notification time and type with two integer parameters, all nullable, so each needs a
 * value check before use.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class fn_GetScheduledNotificationList_Result
    {
        public Nullable<System.DateTime> NotificationTime { get; set; }
        public Nullable<int> NotificationTypeID { get; set; }
        public Nullable<int> Parameter1 { get; set; }
        public Nullable<int> Parameter2 { get; set; }
    }
}
