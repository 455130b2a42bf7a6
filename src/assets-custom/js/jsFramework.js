// Helpers of the patient, dashboard and notification page scripts and of the user controls (~/bundles/custom).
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
