/*
 * Holds an announcement's title and content, the hospitals and roles it targets as text lists, and
 * a required start time with an optional end time.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class Announcement
    {
        public int ID { get; set; }
        public string AnnouncementTitle { get; set; }
        public string AnnouncementContent { get; set; }
        public string AnnouncementHospitalList { get; set; }
        public string AnnouncementRoleList { get; set; }
        public System.DateTime TimeStart { get; set; }
        public Nullable<System.DateTime> TimeEnd { get; set; }
    }
}
