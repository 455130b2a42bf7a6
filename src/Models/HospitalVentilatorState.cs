/*
 * Records one state entry for a ventilator, with the same shape as a bed state entry: equipment
 * state, remark, cost, and insertion and soft-delete audit fields.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class HospitalVentilatorState
    {
        public int ID { get; set; }
        public int HospitalVentilatorID { get; set; }
        public string HospitalVentilatorStateRemark { get; set; }
        public int HospitalEquipmentStateID { get; set; }
        /// <summary>
        /// The cost is held per state entry, not on the ventilator itself.
        /// </summary>
        public double HospitalEquipmentCost { get; set; }
        public string UserId { get; set; }
        public System.DateTime InsertionDate { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual HospitalEquipmentState HospitalEquipmentState { get; set; }
        public virtual HospitalVentilator HospitalVentilator { get; set; }
    }
}
