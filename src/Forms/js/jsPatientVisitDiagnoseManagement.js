// ucPatientVisitDiagnose: the diagnoses of a visit as a list (add, delete).

window.ucPatientVisitDiagnose = (function () {
    var pop, diag, grid, visitId;
    function load() { grid.option("dataSource", DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/PatientVisitDiagnose/GetAll/" + visitId })); }
    $(function () {
        diag = $("#pdDiagnose").dxSelectBox({ placeholder: "التشخيص", valueExpr: "ID", displayExpr: "Name", searchEnabled: true,
            dataSource: { load: function () { return $.getJSON("/api/PatientVisitDiagnose/GetDiagnoses"); } } }).dxSelectBox("instance");
        $("#pdAdd").dxButton({ text: "إضافة", type: "success", onClick: function () {
            if (diag.option("value")) r3.post("/api/PatientVisitDiagnose/Post", { PatientVisitID: visitId, DiagnoseID: diag.option("value") }, load);
        } });
        grid = $("#pdGrid").dxDataGrid({ dataSource: [], showBorders: true,
            columns: [{ dataField: "Title", caption: "التشخيص" },
                { type: "buttons", buttons: [{ text: "حذف", onClick: function (e) { r3.get("/api/PatientVisitDiagnose/Delete/" + e.row.data.ID, function (r) { r3.say(r); load(); }); } }] }]
        }).dxDataGrid("instance");
    });
    return {
        show: function (id) {
            visitId = id;
            pop = pop || r3.pop("ucPatientVisitDiagnoseBody", "التشخيص", 600);
            diag.option("value", null);
            load(); pop.show();
        }
    };
})();
