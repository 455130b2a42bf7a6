// Page script of Forms/HospitalVentilatorStateManagement.aspx
$(function () {
    "use strict";
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/HospitalVentilatorState/GetAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [
            { dataField: "ID", visible: false, sortOrder: "desc" },
            { dataField: "VentilatorNo", caption: "رقم الجهاز" },
            { dataField: "VentilatorSerialNo", caption: "الرقم التسلسلي" },
            { dataField: "HospitalName", caption: "المستشفى" },
            { dataField: "State", caption: "الحالة" },
            { dataField: "HospitalVentilatorStateRemark", caption: "ملاحظات" },
            gridButtons([
                { hint: "حذف", icon: "trash", onClick: function (d) {
                    confirmDelete(function () { postJson("/api/HospitalVentilatorState/Delete", { ID: d.ID }, refresh); });
                } }
            ])
        ],
        onToolbarPreparing: addButton(function () { editor.open({ ID: 0 }); })
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }

    var editor = formPopup("#popup", "تغيير حالة جهاز تنفس", [
        required("HospitalVentilatorID", "الجهاز", "dxSelectBox", { dataSource: lookup("/api/HospitalVentilatorState/HospitalVentilators"),
            valueExpr: "ID", displayExpr: "Name", searchEnabled: true }),
        required("HospitalEquipmentStateID", "الحالة", "dxSelectBox", { dataSource: lookup("/api/HospitalVentilatorState/HospitalEquipmentStates"),
            valueExpr: "ID", displayExpr: "Name" }),
        { dataField: "HospitalVentilatorRemarks", label: { text: "ملاحظات" }, editorType: "dxTextArea" },
        { dataField: "HospitalEquipmentCost", label: { text: "التكلفة" }, editorType: "dxNumberBox" }
    ], function (d) {
        postJson("/api/HospitalVentilatorState/Post", { ID: 0, HospitalVentilatorID: d.HospitalVentilatorID,
            HospitalEquipmentStateID: d.HospitalEquipmentStateID, HospitalVentilatorRemarks: d.HospitalVentilatorRemarks,
            HospitalEquipmentCost: d.HospitalEquipmentCost || 0 }, function () { editor.close(); refresh(); });
    });
});
