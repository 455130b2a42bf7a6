namespace Re3ayaApp.Classes
{
    /// <summary>
    /// Activities that earn a user points; each value is the ID of its ActivityTypes row (the same
    /// number as the notification of the same name).
    /// </summary>
    public enum ActivityTypeEnum
    {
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
        AssignOxygenTankRate = 26
    }
}
