/*
 * Records one attendance event for a doctor, with a boolean attendance type and its time, linked
 * to the Doctor.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class AttendanceLog
    {
        public int ID { get; set; }
        public int DoctorID { get; set; }
        public bool AttendanceType { get; set; }
        public System.DateTime AttendanceTime { get; set; }
    
        public virtual Doctor Doctor { get; set; }
    }
}
