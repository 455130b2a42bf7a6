/*
 * Carries one row of a doctor shift listing. It holds the doctor's identity and picture, the
 * hospital shift and its times, the doctor's actual and confirmed attendance and leaving times,
 * and nullable flags for which actions are allowed. Most times appear three ways: a time of day, a
 * full DateTime and a preformatted string, so callers can show the string and compare the DateTime
 * values. Every value-type field is nullable.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class fn_GetDoctorShiftList_Result
    {
        public Nullable<int> HospitalID { get; set; }
        public Nullable<int> DoctorID { get; set; }
        public string DoctorUserId { get; set; }
        public string DoctorFullName { get; set; }
        public string DoctorJobTitle { get; set; }
        public string DoctorImageUrl { get; set; }
        public Nullable<int> DoctorShiftID { get; set; }
        public Nullable<int> HospitalShiftID { get; set; }
        public string HospitalShiftName { get; set; }
        public string HospitalShiftPrefix { get; set; }
        public Nullable<System.DateTime> AttendanceDate { get; set; }
        /// <summary>
        /// These are times of day only, while the DateTime fields below also carry the date. For a
        /// shift that crosses midnight, such as 22:00 to 06:00, the To time of day is smaller than
        /// the From time, and only the DateTime pair compares in the right order.
        /// </summary>
        public Nullable<System.TimeSpan> HospitalShiftTimeFrom { get; set; }
        public Nullable<System.TimeSpan> HospitalShiftTimeTo { get; set; }
        public string HospitalShiftTimeFromFormat { get; set; }
        public string HospitalShiftTimeToFormat { get; set; }
        public Nullable<System.DateTime> HospitalShiftDateTimeFrom { get; set; }
        public Nullable<System.DateTime> HospitalShiftDateTimeTo { get; set; }
        public string HospitalShiftRange { get; set; }
        public Nullable<bool> IsDoctorAttend { get; set; }
        public Nullable<System.TimeSpan> DoctorAttendanceTime { get; set; }
        public Nullable<System.TimeSpan> DoctorLeavingTime { get; set; }
        public Nullable<System.DateTime> DoctorAttendanceDateTime { get; set; }
        public Nullable<System.DateTime> DoctorLeavingDateTime { get; set; }
        public string DoctorAttendanceTimeFormat { get; set; }
        public string DoctorLeavingTimeFormat { get; set; }
        public Nullable<System.TimeSpan> DoctorAttendanceConfirmedTime { get; set; }
        public Nullable<System.TimeSpan> DoctorLeavingConfirmedTime { get; set; }
        public Nullable<System.DateTime> DoctorAttendanceConfirmedDateTime { get; set; }
        public Nullable<System.DateTime> DoctorLeavingConfirmedDateTime { get; set; }
        public string DoctorAttendanceConfirmedTimeFormat { get; set; }
        public string DoctorLeavingConfirmedTimeFormat { get; set; }
        /// <summary>
        /// The Allowed DateTimes sit apart from the recorded attendance and leaving times, so the
        /// permitted moment and the actual one are both on the same row.
        /// </summary>
        public Nullable<System.DateTime> DoctorAttendanceDateTimeAllowed { get; set; }
        public Nullable<System.DateTime> DoctorLeavingDateTimeAllowed { get; set; }
        public string DoctorAttendanceRange { get; set; }
        public Nullable<bool> IsConfirmed { get; set; }
        public Nullable<bool> ConfirmationState { get; set; }
        public Nullable<System.DateTime> ConfirmationDateTime { get; set; }
        public Nullable<System.DateTime> ConfirmationDateTimeFrom { get; set; }
        public Nullable<System.DateTime> ConfirmationDateTimeTo { get; set; }
        /// <summary>
        /// These flags are nullable bools, so a null one is neither true nor false. A check such as
        /// AddShiftAllowed == true treats null as not allowed, while a cast to bool would throw.
        /// </summary>
        public Nullable<bool> AddShiftAllowed { get; set; }
        public Nullable<bool> RemoveShiftAllowed { get; set; }
        public Nullable<bool> IsShiftStarted { get; set; }
        public Nullable<bool> ShiftConfirmationAllowed { get; set; }
        public Nullable<bool> DoctorStartShiftAllowed { get; set; }
        public Nullable<bool> DoctorEndShiftAllowed { get; set; }
        public string DoctorShiftState { get; set; }
        public string ShiftConfirmationState { get; set; }
        public string ShiftConfirmationStateColor { get; set; }
    }
}
