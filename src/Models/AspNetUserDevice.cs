/*
 * Records a user's device session with the device id, an optional device type, a token key, the
 * login time and a nullable logout time.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class AspNetUserDevice
    {
        public int ID { get; set; }
        public string DeviceId { get; set; }
        public Nullable<int> DeviceType { get; set; }
        public string TokenKey { get; set; }
        public System.DateTime LoginTime { get; set; }
        public string UserId { get; set; }
        public Nullable<System.DateTime> LogoutTime { get; set; }
    }
}
