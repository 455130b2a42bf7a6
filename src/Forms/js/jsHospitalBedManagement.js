// Page script of Forms/HospitalBedManagement.aspx
$(function () {
    "use strict";
    // A bed's care types are kept as one string of care type ids separated by commas.
    var careTypes = {};
    var careStore = lookup("/api/RelativeType/BindMedicalCare");
    var bedStates = lookup("/api/HospitalBed/HospitalEquipmentStates");
    function careTitles(list) {
        return String(list || "").split(",").filter(function (x) { return x; })
            .map(function (x) { return careTypes[x] || x; }).join("، ");
    }
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/HospitalBed/GetAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [
            { dataField: "ID", visible: false, sortOrder: "desc" },
            { dataField: "BedNo", caption: "رقم السرير" },
            { dataField: "RoomTitle", caption: "الغرفة" },
            { dataField: "HospitalName", caption: "المستشفى" },
            { dataField: "HospitalCareTypeList", caption: "أنواع الرعاية", calculateDisplayValue: function (r) { return careTitles(r.HospitalCareTypeList); } },
            { dataField: "Title", caption: "الحالة الحالية" },
            gridButtons([
                { hint: "تعديل", icon: "edit", onClick: function (d) {
                    $.getJSON("/api/HospitalBed/GetAllHospitalBedByID/" + d.ID).done(function (r) { if (r) openEditor(r); });
                } },
                { hint: "تغيير الحالة", icon: "refresh", onClick: function (d) { stateEditor.open({ ID: d.ID }); } },
                { hint: "سجل الحالات", icon: "clock", onClick: function (d) { showHistory(d.ID); } },
                { hint: "حذف", icon: "trash", onClick: function (d) {
                    confirmDelete(function () { postJson("/api/HospitalBed/Delete", { ID: d.ID }, refresh); });
                } }
            ])
        ],
        onToolbarPreparing: addButton(function () { openEditor({ ID: 0 }); })
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }
    careStore.load().done(function (list) {
        list.forEach(function (c) { careTypes[c.ID] = c.Title; });
        grid.repaint();
    });

    var editor = formPopup("#popup", "السرير", [
        required("HospitalRoomID", "الغرفة", "dxSelectBox", { dataSource: lookup("/api/HospitalBed/GetHospitalRooms"),
            valueExpr: "ID", displayExpr: "Name", searchEnabled: true }),
        required("BedNo", "رقم السرير"),
        { dataField: "CareTypes", label: { text: "أنواع الرعاية" }, editorType: "dxTagBox",
            editorOptions: { dataSource: careStore, valueExpr: "ID", displayExpr: "Title", showSelectionControls: true } },
        { dataField: "HospitalEquipmentStateID", label: { text: "الحالة" }, editorType: "dxSelectBox",
            editorOptions: { dataSource: bedStates, valueExpr: "ID", displayExpr: "Name" } }
    ], function (d) {
        if (!(d.ID > 0) && !d.HospitalEquipmentStateID) { DevExpress.ui.notify("اختر الحالة", "error", 3000); return; }
        postJson("/api/HospitalBed/Post", { ID: d.ID || 0, HospitalRoomID: d.HospitalRoomID, BedNo: d.BedNo,
            HospitalCareTypeList: (d.CareTypes || []).join(","), HospitalEquipmentStateID: d.HospitalEquipmentStateID || 0 },
            function () { editor.close(); refresh(); });
    });
    function openEditor(data) {
        data.CareTypes = String(data.HospitalCareTypeList || "").split(",").filter(function (x) { return x; })
            .map(function (x) { return parseInt(x, 10); });
        editor.open(data);
        editor.form().itemOption("HospitalEquipmentStateID", "visible", !(data.ID > 0));
    }

    var stateEditor = formPopup("#statePopup", "تغيير حالة السرير", [
        required("HospitalEquipmentStateID", "الحالة", "dxSelectBox", { dataSource: bedStates, valueExpr: "ID", displayExpr: "Name" })
    ], function (d) {
        postJson("/api/HospitalBed/ChangeState", { ID: d.ID, HospitalEquipmentStateID: d.HospitalEquipmentStateID },
            function () { stateEditor.close(); refresh(); });
    });

    var showHistory = stateHistory("#historyPopup", "سجل حالات السرير", "/api/HospitalBed/GetHospitalBedStateHistoryByID/");
});
