/*
 * Defines a diagnosis entry that can sit under another entry through the nullable ParentID. It is
 * soft-deleted by setting IsDeleted together with a deletion date and user, rather than being
 * removed.
 */
namespace Re3ayaApp.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class Diagnose
    {
        public Diagnose()
        {
            // Starts empty, so a new diagnosis never holds a null set of visit links.
            this.PatientVisitDiagnoses = new HashSet<PatientVisitDiagnose>();
        }
    
        public int ID { get; set; }
        public Nullable<int> ParentID { get; set; }
        public string DiagnoseTitle { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual ICollection<PatientVisitDiagnose> PatientVisitDiagnoses { get; set; }
    }
}
