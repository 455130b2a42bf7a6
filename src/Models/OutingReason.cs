/*
 * Lists a reason for a patient leaving, with two flags that mark where the reason may be offered.
 * It carries insertion and soft-delete audit fields.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class OutingReason
    {
        public int ID { get; set; }
        public string ReasonTitle { get; set; }
        /// <summary>
        /// These two flags are independent, so a reason can be enabled for both, either one or
        /// neither.
        /// </summary>
        public bool ICUAllowed { get; set; }
        public bool ReceptionAllowed { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    }
}
