/*
 * Flat record that pairs a doctor with an optional shift. DoctorId and AddShiftAllowed are
 * non-nullable, while the shift fields are nullable, so a row can hold a doctor with no shift.
 */
using System;

namespace Re3ayaApp.Models
{
    public class sp_GetHospitalDoctorWithShiftList_Result
    {
        public int DoctorId { get; set; }
        public string DoctorUserId { get; set; }
        public string DoctorFullName { get; set; }
        public string DoctorJobTitle { get; set; }
        public string DoctorImageUrl { get; set; }
        /// <summary>
        /// HospitalShiftID and DoctorShiftID can each be null on its own; test each one before use.
        /// </summary>
        public Nullable<int> HospitalShiftID { get; set; }
        public Nullable<int> DoctorShiftID { get; set; }
        public Nullable<System.DateTime> AttendanceDate { get; set; }
        public string HospitalShiftName { get; set; }
        public string HospitalShiftPrefix { get; set; }
        public string HospitalShiftRange { get; set; }
        public string DoctorAttendanceRange { get; set; }
        public Nullable<System.DateTime> HospitalShiftDateTimeFrom { get; set; }
        public Nullable<System.DateTime> HospitalShiftDateTimeTo { get; set; }
        public Nullable<System.DateTime> DoctorAttendanceConfirmedDateTime { get; set; }
        public Nullable<System.DateTime> DoctorLeavingConfirmedDateTime { get; set; }
        public string DoctorShiftState { get; set; }
        public string ShiftConfirmationState { get; set; }
        public Nullable<bool> IsDoctorAttend { get; set; }
        /// <summary>
        /// Unlike the other flags here, AddShiftAllowed is a plain bool and is false on a new
        /// instance.
        /// </summary>
        public bool AddShiftAllowed { get; set; }
        public Nullable<bool> RemoveShiftAllowed { get; set; }
        public Nullable<bool> IsShiftStarted { get; set; }
        public Nullable<System.DateTime> ConfirmationDateTime { get; set; }
        public Nullable<bool> ShiftConfirmationAllowed { get; set; }
        /// <summary>
        /// The counts are nullable. Adding them with + gives null if any is null (3 + null is
        /// null), so use GetValueOrDefault() when totalling.
        /// </summary>
        public Nullable<int> UpcomingShiftCount { get; set; }
        public Nullable<int> StartedShiftCount { get; set; }
        public Nullable<int> StartedShiftAttendace { get; set; }
    }
}
