/*
 * Assigns a doctor to a hospital shift on an attendance date. It tracks the actual attendance and
 * leaving times, an enforced leaving time, the confirmation of the shift with its time window and
 * confirming user, and soft deletion.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class DoctorShift
    {
        public int ID { get; set; }
        public int DoctorID { get; set; }
        public int HospitalShiftID { get; set; }
        public System.DateTime AttendanceDate { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// The attendance, leaving and enforced leaving times are nullable, so each one must be
        /// checked for a value before use.
        /// </summary>
        public Nullable<System.DateTime> AttendanceTime { get; set; }
        public Nullable<System.DateTime> LeavingTime { get; set; }
        public Nullable<System.DateTime> LeavingTimeEnforcement { get; set; }
        public bool IsConfirmed { get; set; }
        /// <summary>
        /// Unlike the required IsConfirmed, ConfirmState is a nullable bool, so it can hold true,
        /// false or no value.
        /// </summary>
        public Nullable<bool> ConfirmState { get; set; }
        public Nullable<System.DateTime> ConfirmationTime { get; set; }
        public string ConfirmationUserId { get; set; }
        public Nullable<System.DateTime> ConfirmationTimeFrom { get; set; }
        public Nullable<System.DateTime> ConfirmationTimeTo { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual Doctor Doctor { get; set; }
        public virtual HospitalShift HospitalShift { get; set; }
    }
}
