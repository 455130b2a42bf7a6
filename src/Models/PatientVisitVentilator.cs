/*
 * Assigns a ventilator to a visit for a time span, with confirmation and cancellation steps and
 * soft-delete audit fields. Unlike a residence, it has no approval step and no bed.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class PatientVisitVentilator
    {
        public int ID { get; set; }
        public int PatientVisitID { get; set; }
        public int HospitalVentilatorID { get; set; }
        /// <summary>
        /// Both times are nullable, so an assignment can be stored before it starts or while it is
        /// still running.
        /// </summary>
        public Nullable<System.DateTime> TimeStart { get; set; }
        public Nullable<System.DateTime> TimeEnd { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        /// <summary>
        /// Confirmation and cancellation are separate flags. Nothing here stops a row from being
        /// both confirmed and canceled.
        /// </summary>
        public bool IsConfirmed { get; set; }
        public Nullable<System.DateTime> ConfirmationDate { get; set; }
        public string ConfirmationUserId { get; set; }
        public bool IsCanceled { get; set; }
        public Nullable<System.DateTime> CancelationDate { get; set; }
        public string CancelationUserId { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual HospitalVentilator HospitalVentilator { get; set; }
        public virtual PatientVisit PatientVisit { get; set; }
    }
}
