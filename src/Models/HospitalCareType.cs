/*
 * Holds a named type of hospital care and the visit care entries that use it. It keeps the same
 * insertion and soft-delete audit fields as the other models.
 */
namespace Re3ayaApp.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class HospitalCareType
    {
        public HospitalCareType()
        {
            // Starts with an empty set, so code can add visit cares to a new instance without
            // first checking for null.
            this.PatientVisitCares = new HashSet<PatientVisitCare>();
        }
    
        public int ID { get; set; }
        public string Title { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual ICollection<PatientVisitCare> PatientVisitCares { get; set; }
    }
}
