// ucPatientVisitMedicalRecordSlid: the patient file of a visit (visit data, last state, contacts, medical records).

window.ucPatientVisitMedicalRecordSlid = (function () {
    var pop, grid;
    var fields = [["PatientNo", "رقم المريض"], ["FullName", "الاسم"], ["Age", "السن"], ["NationalID", "الرقم القومي"],
        ["InsuranceNo", "رقم التأمين"], ["Mobile1", "الموبايل"], ["HospitalName", "المستشفى"], ["RegistrationDate", "تاريخ التسجيل"],
        ["RegisterDoctor", "الطبيب"], ["Diagnose", "التشخيص"], ["MedicalCare", "الرعاية"], ["IsVentilatorNeeded", "يحتاج جهاز تنفس"],
        ["LastPatientVisitResidenceHospital", "مستشفى الإقامة"], ["RoomNo", "الغرفة"], ["BedNo", "السرير"],
        ["VentilatorSerialNo", "جهاز التنفس"], ["DischargeDate", "تاريخ الخروج"], ["ReasonTitle", "سبب الخروج"]];
    $(function () {
        grid = $("#msGrid").dxDataGrid({
            dataSource: [], showBorders: true, noDataText: "لا توجد سجلات",
            columns: [{ dataField: "PateintInsertionDate", caption: "التاريخ" }, { dataField: "PatientState", caption: "الحالة" },
                { dataField: "OxygenLevel", caption: "الأكسجين" }, { dataField: "MedicalDescription", caption: "الوصف" },
                { dataField: "MedicalFileUrl", caption: "الملف", cellTemplate: function (c, o) { $(c).append(r3.link(o.value)); } }]
        }).dxDataGrid("instance");
    });
    return {
        show: function (visitId) {
            pop = pop || r3.pop("ucPatientVisitMedicalRecordSlidBody", "ملف المريض", 900);
            pop.show();
            $("#msInfo, #msLast, #msContacts").empty();
            $("#msReport").attr("href", "/Forms/ReportViewer.aspx?name=OutPatientMedicalReport&transid=" + visitId);
            r3.get("/api/PatientManagement/GetPatientVisitInfo/" + visitId, function (v) {
                if (!v) return;
                fields.forEach(function (f) {
                    var val = v[f[0]];
                    if (val === true) val = "نعم"; else if (val === false) val = "لا";
                    $("<tr>").append($("<th>").text(f[1]), $("<td>").text(val == null ? "" : val)).appendTo("#msInfo");
                });
            });
            r3.get("/api/PatientVisit/GetPatientVisitLastStateData/" + visitId, function (s) {
                if (s) $("#msLast").text((s.PatientState || "") + " - الأكسجين: " + (s.OxygenLevel == null ? "" : s.OxygenLevel) + " - " + (s.MedicalDescription || ""));
            });
            r3.get("/api/PatientContact/GetPatientContacts/" + visitId, function (list) {
                (list || []).forEach(function (c) { $("<li>").text(c.FullName + " : " + c.Mobile).appendTo("#msContacts"); });
            });
            r3.get("/api/PatientVisitMedicalRecord/GetPatientVisitMedicalRecord/" + visitId, function (list) {
                grid.option("dataSource", list || []);
            });
        }
    };
})();
