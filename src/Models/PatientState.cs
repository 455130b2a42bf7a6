/*
 * A lookup of patient states, each medical record pointing to one. Three flags mark the kinds of
 * use the state is offered for.
 */
namespace Re3ayaApp.Models
{
    using System.Collections.Generic;
    
    public partial class PatientState
    {
        public PatientState()
        {
            this.PatientVisitMedicalRecords = new HashSet<PatientVisitMedicalRecord>();
        }
    
        public int ID { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// The three flags are stored independently, so a state may be offered in both reception
        /// and intensive care.
        /// </summary>
        public bool IsReceptionState { get; set; }
        public bool IsIntensiveCareState { get; set; }
        public bool IsEntryOnly { get; set; }
    
        public virtual ICollection<PatientVisitMedicalRecord> PatientVisitMedicalRecords { get; set; }
    }
}
