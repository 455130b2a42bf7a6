// Page script of Forms/HospitalEquipmentStateManagement.aspx
$(function () {
    "use strict";
    var flags = [
        { f: "HospitalBedAllowed", t: "للأسرة" },
        { f: "HospitalVentilatorAllowed", t: "لأجهزة التنفس" },
        { f: "HospitalUsingAllowed", t: "صالح للاستخدام" },
        { f: "HospitalCostAllowed", t: "له تكلفة" }
    ];
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/HospitalEquipmentState/GetAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [{ dataField: "ID", visible: false, sortOrder: "desc" }, { dataField: "Title", caption: "الحالة" }].concat(flags.map(function (x) {
            return { dataField: x.f, caption: x.t, dataType: "boolean" };
        })).concat([gridButtons([
            { hint: "تعديل", icon: "edit", onClick: function (d) {
                $.getJSON("/api/HospitalEquipmentState/GetbyID/" + d.ID).done(function (r) { if (r) editor.open(r); });
            } },
            { hint: "حذف", icon: "trash", onClick: function (d) {
                confirmDelete(function () { $.getJSON("/api/HospitalEquipmentState/Delete/" + d.ID).done(function (r) { notifyAnswer(r, refresh); }); });
            } }
        ])]),
        onToolbarPreparing: addButton(function () {
            editor.open({ ID: 0, HospitalBedAllowed: false, HospitalVentilatorAllowed: false, HospitalUsingAllowed: false, HospitalCostAllowed: false });
        })
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }

    var editor = formPopup("#popup", "حالة الجهاز", [required("Title", "الحالة")].concat(flags.map(function (x) {
        return { dataField: x.f, label: { text: x.t }, editorType: "dxCheckBox" };
    })), function (d) {
        var body = { ID: d.ID || 0, Title: d.Title };
        flags.forEach(function (x) { body[x.f] = !!d[x.f]; });
        postJson("/api/HospitalEquipmentState/Post", body, function () { editor.close(); refresh(); });
    });
});
