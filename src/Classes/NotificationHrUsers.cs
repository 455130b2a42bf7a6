/*
 * Carries a notification type plus an optional sender employee ID and a required receiver employee
 * ID.
 */
using Newtonsoft.Json;

namespace Re3ayaApp.Classes
{
    public class NotificationHrUsers
    {
        public NotificationTypeEnum NotificationTypeID { get; set; }
        public int? FromEmployeeID { get; set; }
        public int ToEmployeeID { get; set; }
    }
}
