/*
 * Holds a patient's identity and contact details and owns the patient's relatives and visits. Most
 * personal fields are optional strings, and the record carries insertion and soft-delete audit
 * fields.
 */
namespace Re3ayaApp.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class Patient
    {
        public Patient()
        {
            this.PatientRelatives = new HashSet<PatientRelative>();
            this.PatientVisits = new HashSet<PatientVisit>();
        }
    
        public int ID { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// The birth date is nullable, so a patient can be registered without one.
        /// </summary>
        public Nullable<System.DateTime> BirthDate { get; set; }
        public string NationalID { get; set; }
        public string InsuranceNo { get; set; }
        public string Mobile1 { get; set; }
        public string Mobile2 { get; set; }
        /// <summary>
        /// This is a three-state value: null means nothing recorded. The class does not say which
        /// of true or false stands for which sex.
        /// </summary>
        public Nullable<bool> Sex { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual ICollection<PatientRelative> PatientRelatives { get; set; }
        public virtual ICollection<PatientVisit> PatientVisits { get; set; }
    }
}
