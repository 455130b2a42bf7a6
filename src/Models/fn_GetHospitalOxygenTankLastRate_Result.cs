/*
 * Holds an oxygen tank's previous and latest readings, each given as a value, a percentage, a time
 * and an oxygen ratio. It also carries the tank's capacity bounds, its hospital and type, and an
 * estimate of when the tank will be empty. Every field is nullable, so each one needs a value
 * check before use.
 */
namespace Re3ayaApp.Models
{
    using System;
    
    public partial class fn_GetHospitalOxygenTankLastRate_Result
    {
        public Nullable<int> HospitalOxygenTankRateID { get; set; }
        public Nullable<bool> RateType { get; set; }
        public Nullable<int> HospitalOxygenTankID { get; set; }
        public string OxygenTankTitle { get; set; }
        public Nullable<double> OxygenMinCapacity { get; set; }
        public Nullable<double> OxygenMaxCapacity { get; set; }
        public Nullable<int> HospitalID { get; set; }
        public string HospitalName { get; set; }
        public Nullable<int> OxygenTankTypeID { get; set; }
        public string OxygenTankTypeTitle { get; set; }
        public Nullable<double> PreviousReadingValue { get; set; }
        public Nullable<double> PreviousReadingPercentage { get; set; }
        public Nullable<System.DateTime> PreviousReadingTime { get; set; }
        public Nullable<double> PreviousOxygenRatio { get; set; }
        public Nullable<double> LastReadingValue { get; set; }
        public Nullable<double> LastReadingPercentage { get; set; }
        public Nullable<System.DateTime> LastReadingTime { get; set; }
        public Nullable<double> LastOxygenRatio { get; set; }
        public Nullable<System.DateTime> TimeOfEmptyTank { get; set; }
        /// <summary>
        /// Remaining time comes in two units: a whole number of seconds and a fractional number of
        /// hours. When both describe the same span, 5400 seconds corresponds to 1.5 hours.
        /// </summary>
        public Nullable<int> TimeRemainingPerSecond { get; set; }
        public Nullable<double> TimeRemainingPerHour { get; set; }
    }
}
