// Page script of Forms/HospitalOxygenTankManagement.aspx
$(function () {
    "use strict";
    var myHospital = parseInt($("#HideHospitalID").val(), 10) || null;
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/OxygenTank/GetHospitalOxygenTankAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [
            { dataField: "ID", visible: false, sortOrder: "desc" },
            { dataField: "OxygenTankTitle", caption: "الخزان" },
            { dataField: "Title", caption: "النوع" },
            { dataField: "OxygenMinCapacity", caption: "الحد الأدنى" },
            { dataField: "OxygenMaxCapacity", caption: "السعة القصوى" },
            { dataField: "HospitalName", caption: "المستشفى" },
            gridButtons([
                { hint: "تعديل", icon: "edit", onClick: function (d) {
                    $.getJSON("/api/OxygenTank/GetByID/" + d.ID).done(function (r) { if (r) editor.open(r); });
                } },
                { hint: "حذف", icon: "trash", onClick: function (d) {
                    confirmDelete(function () { postJson("/api/OxygenTank/Delete", { ID: d.ID }, refresh); });
                } }
            ])
        ],
        onToolbarPreparing: addButton(function () { editor.open({ ID: 0, HospitalID: myHospital }); })
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }

    var editor = formPopup("#popup", "خزان الأكسجين", [
        required("HospitalID", "المستشفى", "dxSelectBox", { dataSource: lookup("/api/OxygenTank/GetHospitalList"),
            valueExpr: "ID", displayExpr: "Name", searchEnabled: true, disabled: !!myHospital }),
        required("OxygenTankTypeID", "النوع", "dxSelectBox", { dataSource: lookup("/api/OxygenTank/GetOxygenTankType"),
            valueExpr: "ID", displayExpr: "Name" }),
        required("OxygenTankTitle", "الخزان"),
        required("OxygenMinCapacity", "الحد الأدنى", "dxNumberBox"),
        required("OxygenMaxCapacity", "السعة القصوى", "dxNumberBox")
    ], function (d) {
        postJson("/api/OxygenTank/Post", { ID: d.ID || 0, HospitalID: d.HospitalID, OxygenTankTypeID: d.OxygenTankTypeID,
            OxygenTankTitle: d.OxygenTankTitle, OxygenMinCapacity: d.OxygenMinCapacity, OxygenMaxCapacity: d.OxygenMaxCapacity },
            function () { editor.close(); refresh(); });
    });
});
