// Patient administration report: every visit of the user's hospital (all hospitals for users without one), with the patient-file actions.

$(function () {
    visitGrid("#gridReport", "/api/ReceptionPatientManagement/BindAllReceptionPatient", [
        ["PatientNo", "رقم المريض"], ["FullName", "الاسم"], ["Age", "السن"], ["NationalID", "الرقم القومي"], ["InsuranceNo", "رقم التأمين"],
        ["Mobile1", "الموبايل"], ["HospitalName", "المستشفى"], ["RegistrationDate", "تاريخ التسجيل", "datetime"], ["Diagnose", "التشخيص"],
        ["VentilatorNeeded", "جهاز تنفس"], ["ResidanceData", "الإقامة"], ["RoomTitle", "الغرفة"], ["LastState", "آخر حالة"],
        ["DischargeDate", "تاريخ الخروج", "datetime"], ["ReasonTitle", "سبب الخروج"]],
        rowButtons(["file", "records", "attachments", "attach", "diagnoses", "cares", "ventilator", "bed"]));
});
