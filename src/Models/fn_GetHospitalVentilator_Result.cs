/*
 * Lists one ventilator by its id and serial number.
 */
namespace Re3ayaApp.Models
{
    public partial class fn_GetHospitalVentilator_Result
    {
        public int HospitalVentilatorID { get; set; }
        public string VentilatorSerialNo { get; set; }
    }
}
