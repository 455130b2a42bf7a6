/*
 * Flat record of one user activity: its type, the user's name, job title and profile image, three
 * title and subtitle pairs, when it happened and a point count.
 */
using System;

namespace Re3ayaApp.Models
{
    public class sp_GetUserActivityList_Result
    {
        /// <summary>
        /// UserActivityID is a long, so ids past int.MaxValue (2,147,483,647) still fit.
        /// </summary>
        public long UserActivityID { get; set; }
        public int ActivityTypeID { get; set; }
        public string ActivityTypeName { get; set; }
        public string UserId { get; set; }
        public string UserFullName { get; set; }
        public string JobTitle { get; set; }
        public string ImageProfileUrl { get; set; }
        public string ActivityTitle1 { get; set; }
        public string ActivitySubTitle1 { get; set; }
        public string ActivityTitle2 { get; set; }
        public string ActivitySubTitle2 { get; set; }
        public string ActivityTitle3 { get; set; }
        public string ActivitySubTitle3 { get; set; }
        /// <summary>
        /// ActivityDate and ActivityTime are nullable, while ActivityDateTime always has a value.
        /// </summary>
        public Nullable<System.DateTime> ActivityDate { get; set; }
        public Nullable<System.TimeSpan> ActivityTime { get; set; }
        public System.DateTime ActivityDateTime { get; set; }
        public int PointCount { get; set; }
    }
}
