namespace Re3ayaApp.Classes
{
    /// <summary>
    /// Notification kinds; each value is the ID of its NotificationTypes row, which NotificationManager
    /// stores.
    /// </summary>
    public enum NotificationTypeEnum
    {
        /// <summary>
        /// These numbers are stored as row IDs. Never renumber or reorder an existing member. Add
        /// each new kind after 27, together with a NotificationTypes row carrying the same ID.
        /// </summary>
        AddERPatientVisit = 1,
        AddERPatientRecord = 2,
        AddERPatientAttachment = 3,
        ERPatientVentilatorNeeded = 4,
        ERPatientVentilatorNotNeeded = 5,
        AssignERPatientOuting = 6,
        AssignERPatientVisitToICU = 7,
        RequestERPatientVisitToICU = 8,
        AcceptTransferringPatient = 9,
        RejectTransferringPatient = 10,
        CancelTransferringPatient = 11,
        ConfirmTransferringPatient = 12,
        AddICUPatientRecord = 13,
        AddICUPatientAttachment = 14,
        AddICUPatientVentilator = 15,
        RemoveICUPatientVentilator = 16,
        AssignICUPatientOuting = 17,
        AssignDoctorAttendance = 18,
        AssignDoctorLeaving = 19,
        MedicalFileLateness = 20,
        PatientFileLateness = 21,
        OxygenRecordLateness = 22,
        CriticalCases = 23,
        BedMaintenanceRequest = 24,
        VentilatorMaintenanceRequest = 25,
        AssignOxygenTankRate = 26,
        OxygenTankCriticalVolume = 27
    }
}
