/*
 * Entity for a titled relative kind, with insertion audit data, a soft-delete flag with its
 * optional date and user, and the PatientRelatives linked to it.
 */
using System;
using System.Collections.Generic;

namespace Re3ayaApp.Models
{
    public class RelativeType
    {
        public RelativeType()
        {
            // The set starts empty, so PatientRelatives can be added to a new instance without a
            // null check.
            this.PatientRelatives = new HashSet<PatientRelative>();
        }

        public int ID { get; set; }
        public string Title { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual ICollection<PatientRelative> PatientRelatives { get; set; }
    }
}
