/*
 * Flat record, with no behavior, of one doctor's shift on a date: the hospital shift window, the
 * doctor's attendance and leaving times, their confirmation, display strings and permission flags.
 * Every value-type member is nullable, so any field may be absent, and readers must test HasValue
 * or compare with true.
 */
using System;

namespace Re3ayaApp.Models
{
    public class sp_GetDoctorShiftList_Result
    {
        public Nullable<int> HospitalID { get; set; }
        public Nullable<int> DoctorId { get; set; }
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
        /// Each shift bound appears in three forms: a TimeSpan, a full DateTime and a preformatted
        /// string. Nothing in this type keeps them consistent, so update all forms together.
        /// </summary>
        public Nullable<System.TimeSpan> HospitalShiftTimeFrom { get; set; }
        public Nullable<System.TimeSpan> HospitalShiftTimeTo { get; set; }
        public string HospitalShiftTimeFromFormat { get; set; }
        public string HospitalShiftTimeToFormat { get; set; }
        public Nullable<System.DateTime> HospitalShiftDateTimeFrom { get; set; }
        public Nullable<System.DateTime> HospitalShiftDateTimeTo { get; set; }
        public string HospitalShiftRange { get; set; }
        public Nullable<bool> IsDoctorAttend { get; set; }
        /// <summary>
        /// Attendance and leaving use the same three forms for the recorded times, and again for
        /// the confirmed times.
        /// </summary>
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
        /// These bounds are separate from the shift window; nothing here relates the two.
        /// </summary>
        public Nullable<System.DateTime> DoctorAttendanceDateTimeAllowed { get; set; }
        public Nullable<System.DateTime> DoctorLeavingDateTimeAllowed { get; set; }
        public string DoctorAttendanceRange { get; set; }
        public Nullable<bool> IsConfirmed { get; set; }
        /// <summary>
        /// ConfirmationState is a nullable bool, so it has three states: null, true and false. `!=
        /// true` is not the same as `== false`.
        /// </summary>
        public Nullable<bool> ConfirmationState { get; set; }
        public Nullable<System.DateTime> ConfirmationDateTime { get; set; }
        public Nullable<System.DateTime> ConfirmationDateTimeFrom { get; set; }
        public Nullable<System.DateTime> ConfirmationDateTimeTo { get; set; }
        public string DoctorShiftState { get; set; }
        public string ShiftConfirmationState { get; set; }
        public string ShiftConfirmationStateColor { get; set; }
        /// <summary>
        /// The permission flags are nullable too: `x == true` treats null as not allowed, while
        /// GetValueOrDefault(true) treats it as allowed.
        /// </summary>
        public Nullable<bool> AddShiftAllowed { get; set; }
        public Nullable<bool> RemoveShiftAllowed { get; set; }
        public Nullable<bool> IsShiftStarted { get; set; }
        public Nullable<bool> ShiftConfirmationAllowed { get; set; }
        public Nullable<bool> DoctorStartShiftAllowed { get; set; }
        public Nullable<bool> DoctorEndShiftAllowed { get; set; }
    }
}
