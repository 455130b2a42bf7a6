/*
 * Records a care entry given during a visit by a doctor, of a type from HospitalCareType, with a
 * remark. No Doctor navigation is declared here, only DoctorID.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class PatientVisitCare
    {
        public int ID { get; set; }
        public int DoctorID { get; set; }
        public int PatientVisitID { get; set; }
        /// <summary>
        /// The foreign key to HospitalCareType, whose PatientVisitCares collection lists these
        /// rows.
        /// </summary>
        public int HospitalCareTypeID { get; set; }
        public string HospitalCareRemark { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual HospitalCareType HospitalCareType { get; set; }
        public virtual PatientVisit PatientVisit { get; set; }
    }
}
