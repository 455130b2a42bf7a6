/*
 * Flat record of one hospital bed: its hospital, bed and room numbers, care types as one string,
 * equipment and bed state, usage and cost permissions, and equipment cost.
 */
using System;

namespace Re3ayaApp.Models
{
    public class vw_HospitalBed
    {
        public int HospitalID { get; set; }
        public string HospitalName { get; set; }
        public int HospitalBedID { get; set; }
        public string HospitalBedNo { get; set; }
        public string HospitalRoomNo { get; set; }
        public string HospitalCareTypeList { get; set; }
        public Nullable<int> HospitalEquipmentStateID { get; set; }
        public Nullable<bool> HospitalUsingAllowed { get; set; }
        public Nullable<bool> HospitalCostAllowed { get; set; }
        public int HospitalBedStateID { get; set; }
        public string HospitalBedStateTitle { get; set; }
        public double HospitalEquipmentCost { get; set; }
    }
}
