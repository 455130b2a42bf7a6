/*
 * Describes a kind of user activity with English and Arabic titles and a point value, and holds
 * the log entries recorded for that activity.
 */
namespace Re3ayaApp.Models
{
    using System.Collections.Generic;
    
    public partial class ActivityType
    {
        public ActivityType()
        {
            this.AspNetUserLogs = new HashSet<AspNetUserLog>();
        }
    
        public int ID { get; set; }
        public string ActivityTitleEn { get; set; }
        public string ActivityTitleAr { get; set; }
        public int PointCount { get; set; }
    
        public virtual ICollection<AspNetUserLog> AspNetUserLogs { get; set; }
    }
}
