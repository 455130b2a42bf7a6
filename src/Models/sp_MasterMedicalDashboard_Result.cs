/*
 * Flat summary record with patient visit counts split by bed state and ventilator use, bed and
 * ventilator counts by state with their maintenance costs, and oxygen rates held as a single
 * string.
 */
using System;

namespace Re3ayaApp.Models
{
    public class sp_MasterMedicalDashboard_Result
    {
        public Nullable<int> ID { get; set; }
        public int AllPatientVisitTotalCount { get; set; }
        /// <summary>
        /// The subtotals are separate fields. Nothing here checks, for example, that
        /// PatientVisitOnBedCount equals its with-ventilator and without-ventilator counts added
        /// together.
        /// </summary>
        public int PatientVisitTotalCount { get; set; }
        public int PatientVisitOnBedCount { get; set; }
        public int PatientVisitOnBedWithVentilatorCount { get; set; }
        public int PatientVisitOnBedWithoutVentilatorCount { get; set; }
        public int PatientVisitWaitingCount { get; set; }
        public int PatientVisitWaitingWithVentilatorCount { get; set; }
        public int PatientVisitWaitingWithoutVentilatorCount { get; set; }
        public int PatientVisitOutBedCount { get; set; }
        public int PatientVisitOutBedWithVentilatorCount { get; set; }
        public int PatientVisitOutBedWithoutVentilatorCount { get; set; }
        public int BedTotalCount { get; set; }
        public int BedEmptyCount { get; set; }
        public int BedOccupiedCount { get; set; }
        public int BedReadyCount { get; set; }
        public int BedMaintenanceCount { get; set; }
        /// <summary>
        /// The maintenance costs are ints, so they cannot hold fractional amounts.
        /// </summary>
        public int BedMaintenanceCost { get; set; }
        public int VentilatorTotalCount { get; set; }
        public int VentilatorEmptyCount { get; set; }
        public int VentilatorOccupiedCount { get; set; }
        public int VentilatorReadyCount { get; set; }
        public int VentilatorMaintenanceCount { get; set; }
        public int VentilatorMaintenanceCost { get; set; }
        /// <summary>
        /// OxygenJsonRate is a plain string, so readers must parse its contents themselves.
        /// </summary>
        public string OxygenJsonRate { get; set; }
    }
}
