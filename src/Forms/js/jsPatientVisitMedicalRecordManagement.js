// ucPatientVisitMedicalRecord: the medical follow-up records of a visit (list, add, delete).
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

window.ucPatientVisitMedicalRecord = (function () {
    var pop, form, grid, visitId, after;
    function load() {
        grid.option("dataSource", DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/PatientVisitMedicalRecord/GetAll/" + visitId }));
    }
    $(function () {
        form = $("#mrForm").dxForm({
            formData: {}, colCount: 2, items: [
                { dataField: "PatientStateID", label: { text: "الحالة" }, editorType: "dxSelectBox", isRequired: true,
                    editorOptions: { dataSource: { load: function () { return $.getJSON("/api/PatientVisitMedicalRecord/GetPatientStates"); } }, valueExpr: "ID", displayExpr: "Name" } },
                { dataField: "OxygenLevel", label: { text: "نسبة الأكسجين" }, editorType: "dxNumberBox" },
                { dataField: "MedicalDescription", label: { text: "الوصف" }, editorType: "dxTextArea", colSpan: 2 }]
        }).dxForm("instance");
        $("#mrAdd").dxButton({
            text: "إضافة سجل", type: "success", onClick: function () {
                if (!form.validate().isValid) return;
                r3.files($("#mrFile")[0], function (files) {
                    var d = $.extend({ PatientVisitID: visitId, MedicalFileUrl: files.length ? files[0].File : null }, form.option("formData"));
                    r3.post("/api/PatientVisitMedicalRecord/Post", d, function () { form.resetValues(); $("#mrFile").val(""); load(); });
                });
            }
        });
        grid = $("#mrGrid").dxDataGrid({
            dataSource: [], showBorders: true, noDataText: "لا توجد سجلات",
            columns: [{ dataField: "Title", caption: "الحالة" }, { dataField: "MedicalDescription", caption: "الوصف" },
                { dataField: "MedicalFileUrl", caption: "الملف", cellTemplate: function (c, o) { $(c).append(r3.link(o.value)); } },
                { type: "buttons", buttons: [{ text: "حذف", onClick: function (e) {
                    r3.get("/api/PatientVisitMedicalRecord/Delete/" + e.row.data.ID, function (r) { r3.say(r); load(); });
                } }] }]
        }).dxDataGrid("instance");
    });
    return {
        show: function (id, done) {
            visitId = id; after = done;
            pop = pop || $("<div>").appendTo("body").dxPopup({ title: "السجلات الطبية", width: 800, height: "auto", maxHeight: "90%", showCloseButton: true,
                contentTemplate: function () { return $("#ucPatientVisitMedicalRecordBody").show(); }, onHidden: function () { if (after) after(); } }).dxPopup("instance");
            pop.show();
            form.resetValues(); $("#mrFile").val("");
            load();
        }
    };
})();
