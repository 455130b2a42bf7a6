// ER: register a patient (with relatives, care types, diagnoses, first record, attachments); the hospital's ER patients, the transfer requests for them and other hospitals' patients (also used by PatientManagementNew).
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

// Patient lists: grids of vw_PatientVisit rows (key PatientVisitID) and the row actions, each of which opens a user control.
var grids = [];
function refreshAll() { grids.forEach(function (g) { g.refresh(); }); }
function cols(list) { return list.map(function (c) { return { dataField: c[0], caption: c[1], dataType: c[2] }; }); }
function visitGrid(el, url, columns, buttons) {
    var g = $(el).dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "PatientVisitID", loadUrl: url }),
        remoteOperations: true, showBorders: true, columnAutoWidth: true, wordWrapEnabled: true, rowAlternationEnabled: true,
        filterRow: { visible: true }, paging: { pageSize: 10 }, noDataText: "لا يوجد مرضى",
        columns: cols(columns).concat(buttons ? [buttons] : [])
    }).dxDataGrid("instance");
    grids.push(g);
    return g;
}
function discharge(visitId, reasonsUrl, done) {
    var box = $("<div>"), reason = $("<div>").appendTo(box).dxSelectBox({ placeholder: "سبب الخروج", valueExpr: "ID", displayExpr: "Text",
        dataSource: { load: function () { return $.getJSON(reasonsUrl); } } }).dxSelectBox("instance");
    $("<div style='margin-top:8px'>").appendTo(box).dxButton({ text: "تأكيد الخروج", type: "danger", onClick: function () {
        if (reason.option("value")) r3.post("/api/PatientManagement/DischargePatientVisit", { PatientVisitID: visitId, OutingReasonID: reason.option("value") }, function () { p.hide(); done(); });
    } });
    var p = $("<div>").appendTo("body").dxPopup({ title: "خروج المريض", width: 400, height: "auto", showCloseButton: true,
        contentTemplate: function () { return box; }, onHidden: function () { p.$element().remove(); } }).dxPopup("instance");
    p.show();
}
function rowButtons(names, o) {
    o = o || {};
    var A = {
        file: ["الملف", function (d) { ucPatientVisitMedicalRecordSlid.show(d.PatientVisitID); }],
        attachments: ["المرفقات", function (d) { ucPatientVisitAttachmentSlid.show(d.PatientVisitID); }],
        records: ["السجلات", function (d) { ucPatientVisitMedicalRecord.show(d.PatientVisitID, refreshAll); }],
        attach: ["إضافة مرفق", function (d) { ucPatientVisitMedicalRecordAttachment.show(d.PatientVisitID, refreshAll); }],
        diagnoses: ["التشخيص", function (d) { ucPatientVisitDiagnoseAdd.show(d.PatientVisitID, refreshAll); }],
        cares: ["الرعاية", function (d) { ucPatientVisitCareAdd.show(d.PatientVisitID, refreshAll); }],
        ventilator: ["جهاز التنفس", function (d) { ucChangeVentilator.show(d, o.ventilatorMode, refreshAll); }],
        bed: ["حجز سرير", function (d) { ucPatientVisitResidenceAdd.show(d.PatientVisitID, refreshAll); }],
        discharge: ["خروج", function (d) { discharge(d.PatientVisitID, o.reasons, refreshAll); }]
    };
    $.extend(A, o.extra);
    return { type: "buttons", caption: "إجراءات", buttons: names.map(function (n) {
        return { text: A[n][0], hint: n, onClick: function (e) { A[n][1](e.row.data); } };
    }) };
}

$(function () {
    var rels = [], pop, form, relGrid;
    var load = function (url) { return { load: function () { return $.getJSON(url); } }; };
    form = $("#newForm").dxForm({ formData: {}, colCount: 2, items: [
        { dataField: "FullName", label: { text: "الاسم" }, isRequired: true },
        { dataField: "Sex", label: { text: "النوع" }, editorType: "dxSelectBox", editorOptions: { items: [{ ID: true, Name: "ذكر" }, { ID: false, Name: "أنثى" }], valueExpr: "ID", displayExpr: "Name" } },
        { dataField: "Age", label: { text: "السن" }, editorType: "dxNumberBox" },
        { dataField: "BirthDate", label: { text: "تاريخ الميلاد (dd/MM/yyyy)" } },
        { dataField: "NationalID", label: { text: "الرقم القومي" } }, { dataField: "InsuranceNo", label: { text: "رقم التأمين" } },
        { dataField: "Mobile1", label: { text: "موبايل 1" } }, { dataField: "Mobile2", label: { text: "موبايل 2" } },
        { dataField: "PatientStateID", label: { text: "حالة الدخول" }, isRequired: true, editorType: "dxSelectBox",
            editorOptions: { dataSource: { load: function () { // entry states; all states when none is marked for entry
                return $.getJSON("/api/PatientVisitMedicalRecord/GetPatientEntryStates").then(function (l) { return l.length ? l : $.getJSON("/api/PatientVisitMedicalRecord/GetPatientStates"); });
            } }, valueExpr: "ID", displayExpr: "Name" } },
        { dataField: "OxygenLevel", label: { text: "نسبة الأكسجين" }, editorType: "dxNumberBox" },
        { dataField: "DiagnoseIDs", label: { text: "التشخيص" }, editorType: "dxTagBox",
            editorOptions: { dataSource: load("/api/PatientVisitDiagnose/GetDiagnoses"), valueExpr: "ID", displayExpr: "Name", searchEnabled: true } },
        { dataField: "CareIDs", label: { text: "الرعاية" }, editorType: "dxTagBox",
            editorOptions: { dataSource: load("/api/RelativeType/BindMedicalCare"), valueExpr: "ID", displayExpr: "Title", searchEnabled: true } },
        { dataField: "IsVentilatorNeeded", label: { text: "يحتاج جهاز تنفس" }, editorType: "dxCheckBox" },
        { dataField: "MedicalDescription", label: { text: "الوصف" }, editorType: "dxTextArea", colSpan: 2 }] }).dxForm("instance");
    relGrid = $("#gridNewPatientRelatives").dxDataGrid({ dataSource: rels, showBorders: true,
        editing: { mode: "row", allowAdding: true, allowUpdating: true, allowDeleting: true, texts: { addRow: "إضافة قريب" } },
        columns: [{ dataField: "RelativeTypeID", caption: "صلة القرابة", lookup: { dataSource: load("/api/RelativeType/GetRelativeType"), valueExpr: "ID", displayExpr: "Title" } },
            { dataField: "FullName", caption: "الاسم" }, { dataField: "NationalID", caption: "الرقم القومي" },
            { dataField: "Mobile1", caption: "موبايل 1" }, { dataField: "Mobile2", caption: "موبايل 2" }] }).dxDataGrid("instance");
    $("#btnSaveNewPatient").dxButton({ text: "حفظ", type: "success", onClick: function () {
        if (!form.validate().isValid) return;
        relGrid.saveEditData();
        var f = form.option("formData");
        r3.files($("#newMedicalFile")[0], function (medical) {
            r3.files($("#newAttachments")[0], function (attachments) {
                var d = $.extend({}, f, {
                    HospitalID: +$("#HideHospitalID").val() || 0, IsVentilatorNeeded: !!f.IsVentilatorNeeded,
                    Diagnoses: (f.DiagnoseIDs || []).map(function (id) { return { DiagnoseID: id }; }),
                    Activity: (f.CareIDs || []).map(function (id) { return { HospitalCareTypeID: id }; }),
                    Relatives: rels.filter(function (r) { return r.RelativeTypeID; }),
                    MedicalFileUrl: medical.length ? medical[0].File : null, AttachFileUrl: attachments
                });
                delete d.DiagnoseIDs; delete d.CareIDs;
                r3.post("/api/PatientManagement/Post", d, function () { pop.hide(); refreshAll(); });
            });
        });
    } });
    $("#btnNewPatient").dxButton({ text: "تسجيل مريض جديد", type: "default", onClick: function () {
        pop = pop || r3.pop("newPatientBody", "تسجيل مريض جديد", 900);
        form.resetValues(); rels.length = 0; relGrid.refresh(); $("#newMedicalFile, #newAttachments").val("");
        pop.show();
    } });

    var base = [["PatientNo", "رقم المريض"], ["FullName", "الاسم"], ["Age", "السن"], ["RegistrationDate", "تاريخ التسجيل", "datetime"],
        ["Diagnose", "التشخيص"], ["IsVentilatorNeeded", "يحتاج جهاز تنفس", "boolean"], ["LastPatientVisitMedicalRecordStateTitle", "آخر حالة"]];
    visitGrid("#gridHospital", "/api/Patient/GetHospitalPatient", base,
        rowButtons(["file", "records", "attachments", "attach", "diagnoses", "cares", "ventilator", "discharge"],
            { ventilatorMode: "ER", reasons: "/api/PatientManagement/BindReceptionOutingReason" }));
    var decide = function (route) { return function (d) { r3.post("/api/PatientManagement/" + route, { PatientVisitID: d.PatientVisitID }, refreshAll); }; };
    visitGrid("#gridRequests", "/api/Patient/GetReceptionPatient", base.concat([["LastPatientVisitResidenceHospital", "مستشفى العناية"],
        ["RoomNo", "الغرفة"], ["BedNo", "السرير"], ["IsApproved", "تمت الموافقة", "boolean"], ["LastPatientVisitResidenceDoctorName", "الطبيب"]]),
        rowButtons(["file", "accept", "reject", "confirm", "cancel"], { extra: {
            accept: ["قبول", decide("AcceptPatientVisitResidince")], reject: ["رفض", decide("RejectPatientVisitResidince")],
            confirm: ["تأكيد النقل", decide("ConfirmPatientVisitResidince")], cancel: ["إلغاء", decide("CancelPatientVisitResidince")] } }));
    visitGrid("#gridOther", "/api/Patient/GetOtherHospitalPatient", [["HospitalName", "المستشفى"]].concat(base), rowButtons(["file"]));
});
