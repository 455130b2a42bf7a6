/*
 * Represents a numbered bed inside a hospital room, with the care types it serves held as one text
 * list. It collects its state records and the patient residences linked to it, and both
 * collections start empty in the constructor.
 */
namespace Re3ayaApp.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class HospitalBed
    {
        public HospitalBed()
        {
            this.HospitalBedStates = new HashSet<HospitalBedState>();
            this.PatientVisitResidences = new HashSet<PatientVisitResidence>();
        }
    
        public int ID { get; set; }
        public string BedNo { get; set; }
        public int HospitalRoomID { get; set; }
        /// <summary>
        /// Several care types share this single string field, so code reading it must split the
        /// text. Code writing it must keep the same separator that readers expect.
        /// </summary>
        public string HospitalCareTypeList { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual HospitalRoom HospitalRoom { get; set; }
        public virtual ICollection<HospitalBedState> HospitalBedStates { get; set; }
        public virtual ICollection<PatientVisitResidence> PatientVisitResidences { get; set; }
    }
}
