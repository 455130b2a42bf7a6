/*
 * Carries one activity row for a user, with the activity type and name, the user's name, job title
 * and picture, and up to three title and subtitle pairs. It also holds the time of the activity
 * and the points earned, plus nullable patient visit, patient and hospital ids.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class fn_GetUserActivityList_Result
    {
        public long UserActivityID { get; set; }
        public int ActivityTypeID { get; set; }
        public string ActivityTypeName { get; set; }
        public string UserId { get; set; }
        public string UserFullName { get; set; }
        public string JobTitle { get; set; }
        public string ImageProfileUrl { get; set; }
        public Nullable<int> PatientVisitID { get; set; }
        public string ActivityTitle1 { get; set; }
        public string ActivitySubTitle1 { get; set; }
        public string ActivityTitle2 { get; set; }
        public string ActivitySubTitle2 { get; set; }
        public string ActivityTitle3 { get; set; }
        public string ActivitySubTitle3 { get; set; }
        /// <summary>
        /// ActivityDate and ActivityTime are nullable, while ActivityDateTime is required, so
        /// ActivityDateTime is the time field certain to have a value.
        /// </summary>
        public Nullable<System.DateTime> ActivityDate { get; set; }
        public Nullable<System.TimeSpan> ActivityTime { get; set; }
        public System.DateTime ActivityDateTime { get; set; }
        public int PointCount { get; set; }
        public Nullable<int> PatientID { get; set; }
        public Nullable<int> CancelUserHospitalID { get; set; }
        public Nullable<int> PatientVisitHospitalID { get; set; }
    }
}
