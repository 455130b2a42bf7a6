// ICU: the patients in the hospital's ICU beds (records, ventilator, reservation decisions, discharge) and the patients waiting for a bed here or in other hospitals (also used by ICUPatientManagementNew).

$(function () {
    var base = [["PatientNo", "رقم المريض"], ["FullName", "الاسم"], ["Age", "السن"], ["HospitalName", "مستشفى الطوارئ"],
        ["Diagnose", "التشخيص"], ["IsVentilatorNeeded", "يحتاج جهاز تنفس", "boolean"], ["LastPatientVisitMedicalRecordStateTitle", "آخر حالة"]];
    var residence = function (route) {
        return function (d) { r3.post("/api/PatientVisitResidence/" + route, { ID: d.LastPatientVisitResidenceID, PatientVisitID: d.PatientVisitID }, refreshAll); };
    };
    visitGrid("#gridICU", "/api/Patient/GetICUHospitalPatient", base.concat([["RoomNo", "الغرفة"], ["BedNo", "السرير"],
        ["VentilatorSerialNo", "جهاز التنفس"], ["IsApproved", "تمت الموافقة", "boolean"], ["IsConfirmed", "مؤكد", "boolean"]]),
        rowButtons(["file", "records", "attachments", "attach", "diagnoses", "cares", "ventilator", "confirm", "cancel", "remove", "discharge"], {
            ventilatorMode: "ICU", reasons: "/api/PatientManagement/BindICUOutingReason",
            extra: { confirm: ["تأكيد الحجز", residence("Confirm")], cancel: ["إلغاء الحجز", residence("Cancel")], remove: ["حذف الحجز", residence("Delete")] }
        }));
    visitGrid("#gridWaiting", "/api/Patient/GetHospitalPatient", base, rowButtons(["file", "bed"]));
    visitGrid("#gridOther", "/api/Patient/GetOtherHospitalPatient", base, rowButtons(["file", "bed"]));
});
