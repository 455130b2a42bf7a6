/*
 * Lists one bed by id with its bed number, room number and care type as text.
 */
namespace Re3ayaApp.Models
{
    public partial class fn_GetHospitalBed_Result
    {
        public int HospitalBedID { get; set; }
        public string BedNo { get; set; }
        public string RoomNo { get; set; }
        public string CareType { get; set; }
    }
}
