// ucPatientVisitCare: the care types of a visit as a list (add with a remark, delete).

window.ucPatientVisitCare = (function () {
    var pop, type, remark, grid, visitId;
    function load() { grid.option("dataSource", DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/PatientVisitCare/GetAll/" + visitId })); }
    $(function () {
        type = $("#pcType").dxSelectBox({ placeholder: "نوع الرعاية", valueExpr: "ID", displayExpr: "Name", searchEnabled: true,
            dataSource: { load: function () { return $.getJSON("/api/PatientVisitCare/GetHospitalCareTypes"); } } }).dxSelectBox("instance");
        remark = $("#pcRemark").dxTextBox({ placeholder: "ملاحظات" }).dxTextBox("instance");
        $("#pcAdd").dxButton({ text: "إضافة", type: "success", onClick: function () {
            r3.post("/api/PatientVisitCare/Post", { PatientVisitID: visitId, HospitalCareTypeID: type.option("value") || 0, HospitalCareRemark: remark.option("value") }, load);
        } });
        grid = $("#pcGrid").dxDataGrid({ dataSource: [], showBorders: true,
            columns: [{ dataField: "Title", caption: "نوع الرعاية" }, { dataField: "HospitalCareRemark", caption: "ملاحظات" },
                { type: "buttons", buttons: [{ text: "حذف", onClick: function (e) { r3.get("/api/PatientVisitCare/Delete/" + e.row.data.ID, function (r) { r3.say(r); load(); }); } }] }]
        }).dxDataGrid("instance");
    });
    return {
        show: function (id) {
            visitId = id;
            pop = pop || r3.pop("ucPatientVisitCareBody", "الرعاية", 600);
            type.option("value", null); remark.option("value", "");
            load(); pop.show();
        }
    };
})();
