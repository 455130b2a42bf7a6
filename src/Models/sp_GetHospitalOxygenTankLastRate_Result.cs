/*
 * Flat record of one oxygen tank's capacity range and its previous and last readings, each given
 * as value, percentage, time and ratio, with a projected empty time and the remaining time.
 */
using System;

namespace Re3ayaApp.Models
{
    public class sp_GetHospitalOxygenTankLastRate_Result
    {
        public string RateType { get; set; }
        public Nullable<int> HospitalOxygenTankRateID { get; set; }
        public Nullable<int> HospitalOxygenTankID { get; set; }
        public string OxygenTankTitle { get; set; }
        public Nullable<double> OxygenMinCapacity { get; set; }
        public Nullable<double> OxygenMaxCapacity { get; set; }
        public Nullable<int> HospitalID { get; set; }
        public string HospitalName { get; set; }
        public Nullable<int> OxygenTankTypeID { get; set; }
        public string OxygenTankTypeTitle { get; set; }
        /// <summary>
        /// Arithmetic on these nullable doubles gives null when either side is null:
        /// LastReadingValue - PreviousReadingValue with no previous reading is null.
        /// </summary>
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
        /// Remaining time is given twice: as whole seconds in an int and as hours in a double.
        /// </summary>
        public Nullable<int> TimeRemainingPerSecond { get; set; }
        public Nullable<double> TimeRemainingPerHour { get; set; }
    }
}
