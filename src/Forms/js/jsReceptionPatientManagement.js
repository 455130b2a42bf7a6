// Reception: all visits of the user's hospital; complete a patient's data and relatives, print the barcode, discharge (also used by ReceptionPatientManagementDemo).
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
    var relTypes = { load: function () { return $.getJSON("/api/RelativeType/GetRelativeType"); } };
    var cur, editPop, form, relGrid, newRelGrid, newRels = [];
    var relCols = [{ dataField: "RelativeTypeID", caption: "صلة القرابة", lookup: { dataSource: relTypes, valueExpr: "ID", displayExpr: "Title" } },
        { dataField: "FullName", caption: "الاسم" }, { dataField: "NationalID", caption: "الرقم القومي" },
        { dataField: "Mobile1", caption: "موبايل 1" }, { dataField: "Mobile2", caption: "موبايل 2" }];

    form = $("#editForm").dxForm({ formData: {}, colCount: 2, items: [
        { dataField: "FullName", label: { text: "الاسم" }, isRequired: true },
        { dataField: "Age", label: { text: "السن" }, editorType: "dxNumberBox" },
        { dataField: "NationalID", label: { text: "الرقم القومي" } }, { dataField: "InsuranceNo", label: { text: "رقم التأمين" } },
        { dataField: "Mobile1", label: { text: "موبايل 1" } }, { dataField: "Mobile2", label: { text: "موبايل 2" } }] }).dxForm("instance");
    relGrid = $("#gridRelatives").dxDataGrid({ dataSource: [], showBorders: true, noDataText: "لا يوجد",
        columns: [{ dataField: "Title", caption: "صلة القرابة" }, { dataField: "FullName", caption: "الاسم" }, { dataField: "NationalID", caption: "الرقم القومي" },
            { dataField: "Mobile1", caption: "موبايل 1" }, { dataField: "Mobile2", caption: "موبايل 2" },
            { type: "buttons", buttons: [{ text: "حذف", onClick: function (e) { r3.post("/api/PatientRelative/Delete/" + e.row.data.ID, {}, loadRelatives); } }] }]
    }).dxDataGrid("instance");
    newRelGrid = $("#gridNewRelatives").dxDataGrid({ dataSource: newRels, showBorders: true, columns: relCols,
        editing: { mode: "row", allowAdding: true, allowUpdating: true, allowDeleting: true, texts: { addRow: "إضافة قريب" } } }).dxDataGrid("instance");
    function loadRelatives() { r3.get("/api/PatientRelative/GetPatientRelative/" + cur.PatientID, function (l) { relGrid.option("dataSource", l || []); }); }
    $("#btnSavePatient").dxButton({ text: "حفظ", type: "success", onClick: function () {
        if (!form.validate().isValid) return;
        newRelGrid.saveEditData();
        var d = $.extend({}, form.option("formData"), { ID: cur.PatientID, Relatives: newRels.filter(function (r) { return r.RelativeTypeID; }) });
        r3.post("/api/ReceptionPatientManagement/EditStandardPatientData", d, function () { editPop.hide(); refreshAll(); });
    } });

    function edit(d) {
        cur = d;
        editPop = editPop || r3.pop("editPatientBody", "بيانات المريض", 900);
        newRels.length = 0; newRelGrid.refresh();
        r3.get("/api/ReceptionPatientManagement/BindAllReceptionPatient/" + d.PatientID, function (p) { form.option("formData", p || {}); });
        loadRelatives();
        editPop.show();
    }

    visitGrid("#gridPatients", "/api/ReceptionPatientManagement/BindAllReceptionPatient", [
        ["PatientNo", "رقم المريض"], ["FullName", "الاسم"], ["Age", "السن"], ["NationalID", "الرقم القومي"], ["Mobile1", "الموبايل"],
        ["HospitalName", "المستشفى"], ["RegistrationDate", "تاريخ التسجيل", "datetime"], ["Diagnose", "التشخيص"],
        ["VentilatorNeeded", "جهاز تنفس"], ["ResidanceData", "الإقامة"], ["LastState", "آخر حالة"],
        ["DischargeDate", "تاريخ الخروج", "datetime"], ["ReasonTitle", "سبب الخروج"]],
        rowButtons(["edit", "file", "attachments", "medicalFile", "barcode", "diagnoses", "cares", "ventilator", "discharge"], {
            reasons: "/api/PatientManagement/BindReceptionOutingReason",
            extra: {
                edit: ["بيانات المريض", edit],
                medicalFile: ["الملف الطبي", function (d) {
                    r3.get("/api/ReceptionPatientManagement/GetMedicalFileUrl/" + d.PatientVisitID, function (u) { if (!u) return r3.say("لا يوجد ملف"); var a = r3.link(u)[0]; document.body.appendChild(a); a.click(); $(a).remove(); });
                }],
                barcode: ["الباركود", function (d) { window.open("/Forms/ReportViewer.aspx?name=OutPatientBarCode&transid=" + d.PatientVisitID); }]
            }
        }));
});
