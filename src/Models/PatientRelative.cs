/*
 * Stores one relative of a patient: name, relation type, national id and two mobile numbers, plus
 * an order number. It carries insertion and soft-delete audit fields.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class PatientRelative
    {
        public int ID { get; set; }
        public int PatientID { get; set; }
        public string FullName { get; set; }
        public int RelativeTypeID { get; set; }
        public string NationalID { get; set; }
        public string Mobile1 { get; set; }
        public string Mobile2 { get; set; }
        /// <summary>
        /// The order number is a plain int with no uniqueness or range check here. Duplicates
        /// across a patient's relatives are not prevented by this class.
        /// </summary>
        public int OrderNo { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual Patient Patient { get; set; }
        public virtual RelativeType RelativeType { get; set; }
    }
}
