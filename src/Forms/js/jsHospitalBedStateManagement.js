// Page script of Forms/HospitalBedStateManagement.aspx
$(function () {
    "use strict";
    // Bed state log: pick a bed, record a new state with remark and cost, and read its history.
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/HospitalBed/GetAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [
            { dataField: "ID", visible: false, sortOrder: "desc" },
            { dataField: "BedNo", caption: "رقم السرير" },
            { dataField: "RoomTitle", caption: "الغرفة" },
            { dataField: "HospitalName", caption: "المستشفى" },
            { dataField: "Title", caption: "الحالة الحالية" },
            gridButtons([
                { hint: "تسجيل حالة", icon: "refresh", onClick: function (d) { editor.open({ HospitalBedID: d.ID, BedNo: d.BedNo }); } },
                { hint: "سجل الحالات", icon: "clock", onClick: function (d) { showHistory(d.ID); } }
            ])
        ]
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }

    var editor = formPopup("#popup", "تسجيل حالة السرير", [
        { dataField: "BedNo", label: { text: "رقم السرير" }, editorOptions: { readOnly: true } },
        required("HospitalEquipmentStateID", "الحالة", "dxSelectBox", { dataSource: lookup("/api/HospitalBed/HospitalEquipmentStates"),
            valueExpr: "ID", displayExpr: "Name" }),
        { dataField: "HospitalBedStateRemark", label: { text: "ملاحظات" }, editorType: "dxTextArea" },
        { dataField: "HospitalEquipmentCost", label: { text: "التكلفة" }, editorType: "dxNumberBox" }
    ], function (d) {
        postJson("/api/HospitalBed/PostHospitalBedState", { ID: 0, HospitalBedID: d.HospitalBedID,
            HospitalEquipmentStateID: d.HospitalEquipmentStateID, HospitalBedStateRemark: d.HospitalBedStateRemark,
            HospitalEquipmentCost: d.HospitalEquipmentCost || 0 }, function () { editor.close(); refresh(); });
    });

    var showHistory = stateHistory("#historyPopup", "سجل حالات السرير", "/api/HospitalBed/GetHospitalBedStateHistoryByID/");
});
