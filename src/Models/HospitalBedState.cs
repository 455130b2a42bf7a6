/*
 * Records one state entry for a hospital bed: the equipment state it was put in, a remark and a
 * cost, plus who inserted it and when. Deletion is marked by IsDeleted, with an optional date and
 * the deleting user's id.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class HospitalBedState
    {
        public int ID { get; set; }
        public int HospitalBedID { get; set; }
        public int HospitalEquipmentStateID { get; set; }
        public string HospitalBedStateRemark { get; set; }
        public double HospitalEquipmentCost { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        /// <summary>
        /// These navigation properties pair with HospitalBedID and HospitalEquipmentStateID. They
        /// are virtual so Entity Framework can override them when it loads related rows.
        /// </summary>
        public virtual HospitalBed HospitalBed { get; set; }
        public virtual HospitalEquipmentState HospitalEquipmentState { get; set; }
    }
}
