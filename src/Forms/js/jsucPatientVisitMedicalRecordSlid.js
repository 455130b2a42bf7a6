// ucPatientVisitMedicalRecordSlid: the patient file of a visit (visit data, last state, contacts, medical records).
// Shared helpers (repeated in each page/control script; the first one loaded wins).
var r3 = window.r3 = window.r3 || {
    say: function (r) {
        var ok = r === "ok";
        DevExpress.ui.notify(ok ? "تم بنجاح" : (typeof r === "string" ? r : JSON.stringify(r)), ok ? "success" : "error", 4000);
    },
    post: function (url, data, done) {
        return $.ajax({ url: url, type: "POST", contentType: "application/json", data: JSON.stringify(data) })
            .done(function (r) { r3.say(r); if (r === "ok" && done) done(r); })
            .fail(function (x) { r3.say(x.status + " " + (x.responseText || "").substring(0, 300)); });
    },
    get: function (url, done) {
        return $.getJSON(url).done(done).fail(function (x) { r3.say(x.status + " " + (x.responseText || "").substring(0, 300)); });
    },
    pop: function (id, title, width) {
        return $("<div>").appendTo("body").dxPopup({
            title: title, width: width || 600, height: "auto", maxHeight: "90%", showCloseButton: true,
            contentTemplate: function () { return $("#" + id).show(); }
        }).dxPopup("instance");
    },
    files: function (input, done) { // reads the chosen files as data URLs: [{File: "data:..."}]
        var list = input.files ? Array.prototype.slice.call(input.files) : [], out = [];
        if (!list.length) { done(out); return; }
        list.forEach(function (f, i) {
            var rd = new FileReader();
            rd.onload = function () { out[i] = { File: rd.result }; if (out.filter(Boolean).length === list.length) done(out); };
            rd.readAsDataURL(f);
        });
    },
    link: function (url, text) {
        return url ? $("<a>").attr({ href: url, target: "_blank", download: /^data:/.test(url) ? "file" : null }).text(text || "فتح") : "";
    }
};
// Enter in a text box must not submit the page's server form (a postback would lose the work on the page).
$(document).off("keydown.r3").on("keydown.r3", "form .dx-texteditor-input", function (e) { if (e.key === "Enter") e.preventDefault(); });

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
