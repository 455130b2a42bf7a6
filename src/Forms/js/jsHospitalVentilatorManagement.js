// Page script of Forms/HospitalVentilatorManagement.aspx
$(function () {
    "use strict";
    var myHospital = parseInt($("#HideHospitalID").val(), 10) || null;
    var states = lookup("/api/HospitalVentilatorState/HospitalEquipmentStates");
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/HospitalVentilator/GetAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [
            { dataField: "ID", visible: false, sortOrder: "desc" },
            { dataField: "VentilatorNo", caption: "رقم الجهاز" },
            { dataField: "VentilatorSerialNo", caption: "الرقم التسلسلي" },
            { dataField: "HospitalName", caption: "المستشفى" },
            { dataField: "Title", caption: "الحالة الحالية" },
            gridButtons([
                { hint: "تعديل", icon: "edit", onClick: function (d) {
                    $.getJSON("/api/HospitalVentilator/GetHospitalVentilatorByID/" + d.ID).done(function (r) { if (r) openEditor(r); });
                } },
                { hint: "تغيير الحالة", icon: "refresh", onClick: function (d) {
                    $.getJSON("/api/HospitalVentilator/GetHospitalVentilatorByID/" + d.ID).done(function (r) {
                        stateEditor.open({ ID: d.ID, HospitalEquipmentStateID: r ? r.HospitalVentilatorStatesID : null });
                    });
                } },
                { hint: "سجل الحالات", icon: "clock", onClick: function (d) { showHistory(d.ID); } },
                { hint: "حذف", icon: "trash", onClick: function (d) {
                    confirmDelete(function () { postJson("/api/HospitalVentilator/Delete", { ID: d.ID }, refresh); });
                } }
            ])
        ],
        onToolbarPreparing: addButton(function () { openEditor({ ID: 0, HospitalID: myHospital }); })
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }

    // The first state is chosen when the ventilator is added; later changes go through "change state".
    var editor = formPopup("#popup", "جهاز التنفس", [
        required("HospitalID", "المستشفى", "dxSelectBox", { dataSource: lookup("/api/HospitalRoom/GetHospitalEdit"),
            valueExpr: "ID", displayExpr: "Name", searchEnabled: true, disabled: !!myHospital }),
        required("VentilatorNo", "رقم الجهاز"),
        required("VentilatorSerialNo", "الرقم التسلسلي"),
        { dataField: "HospitalEquipmentStateID", label: { text: "الحالة" }, editorType: "dxSelectBox",
            editorOptions: { dataSource: states, valueExpr: "ID", displayExpr: "Name" } }
    ], function (d) {
        if (!(d.ID > 0) && !d.HospitalEquipmentStateID) { DevExpress.ui.notify("اختر الحالة", "error", 3000); return; }
        postJson("/api/HospitalVentilator/Post", { ID: d.ID || 0, HospitalID: d.HospitalID, VentilatorNo: d.VentilatorNo,
            VentilatorSerialNo: d.VentilatorSerialNo, HospitalEquipmentStateID: d.HospitalEquipmentStateID || 0 },
            function () { editor.close(); refresh(); });
    });
    function openEditor(data) {
        editor.open(data);
        editor.form().itemOption("HospitalEquipmentStateID", "visible", !(data.ID > 0));
    }

    var stateEditor = formPopup("#statePopup", "تغيير حالة الجهاز", [
        required("HospitalEquipmentStateID", "الحالة", "dxSelectBox", { dataSource: states, valueExpr: "ID", displayExpr: "Name" })
    ], function (d) {
        postJson("/api/HospitalVentilator/ChangeState", { ID: d.ID, HospitalEquipmentStateID: d.HospitalEquipmentStateID },
            function () { stateEditor.close(); refresh(); });
    });

    var showHistory = stateHistory("#historyPopup", "سجل حالات الجهاز", "/api/HospitalVentilator/GetHospitalVentilatorStateHistoryByID/");
});
