// Page script of Forms/OutingReasonManagement.aspx
$(function () {
    "use strict";
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/OutingReason/GetAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [
            { dataField: "ID", visible: false, sortOrder: "desc" },
            { dataField: "ReasonTitle", caption: "سبب الخروج" },
            { dataField: "ICUAllowed", caption: "العناية المركزة", dataType: "boolean" },
            { dataField: "ReceptionAllowed", caption: "الاستقبال", dataType: "boolean" },
            gridButtons([
                { hint: "تعديل", icon: "edit", onClick: function (d) {
                    $.getJSON("/api/OutingReason/GetbyID/" + d.ID).done(function (r) {
                        if (r) editor.open({ ID: r.ID, ReasonTitle: r.ReasonTitle, ICUAllowed: !!r.ICUAllowed, ReceptionAllowed: !!r.ReceptionAllowed });
                    });
                } },
                { hint: "حذف", icon: "trash", onClick: function (d) {
                    confirmDelete(function () { postJson("/api/OutingReason/Delete", { ID: d.ID }, refresh); });
                } }
            ])
        ],
        onToolbarPreparing: addButton(function () { editor.open({ ID: 0, ICUAllowed: false, ReceptionAllowed: false }); })
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }

    var editor = formPopup("#popup", "سبب الخروج", [
        required("ReasonTitle", "سبب الخروج"),
        { dataField: "ICUAllowed", label: { text: "متاح في العناية المركزة" }, editorType: "dxCheckBox" },
        { dataField: "ReceptionAllowed", label: { text: "متاح في الاستقبال" }, editorType: "dxCheckBox" }
    ], function (d) {
        postJson("/api/OutingReason/Post", { ID: d.ID || 0, ReasonTitle: d.ReasonTitle, ICUAllowed: !!d.ICUAllowed,
            ReceptionAllowed: !!d.ReceptionAllowed }, function () { editor.close(); refresh(); });
    });
});
