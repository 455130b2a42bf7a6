// ucPatientVisitMedicalRecord: the medical follow-up records of a visit (list, add, delete).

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
