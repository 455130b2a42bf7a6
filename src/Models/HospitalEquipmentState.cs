/*
 * Holds a named equipment state that both bed states and ventilator states refer to through
 * HospitalEquipmentStateID. Four yes/no flags mark where the state may be chosen. Unlike most
 * models here, it keeps deletion audit fields but no inserting user or insertion date.
 */
namespace Re3ayaApp.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class HospitalEquipmentState
    {
        public HospitalEquipmentState()
        {
            this.HospitalBedStates = new HashSet<HospitalBedState>();
            this.HospitalVentilatorStates = new HashSet<HospitalVentilatorState>();
        }
    
        public int ID { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Each Allowed flag is an independent yes/no on this state. Nothing in this class links
        /// them together or checks them against each other.
        /// </summary>
        public bool HospitalBedAllowed { get; set; }
        public bool HospitalVentilatorAllowed { get; set; }
        public bool HospitalUsingAllowed { get; set; }
        public bool HospitalCostAllowed { get; set; }
        public bool IsDeleted { get; set; }
        public Nullable<System.DateTime> DeletionDate { get; set; }
        public string DeletionUserId { get; set; }
    
        public virtual ICollection<HospitalBedState> HospitalBedStates { get; set; }
        public virtual ICollection<HospitalVentilatorState> HospitalVentilatorStates { get; set; }
    }
}
