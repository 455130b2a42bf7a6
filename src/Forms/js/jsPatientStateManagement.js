// Page script of Forms/PatientStateManagement.aspx
$(function () {
    "use strict";
    // The API has no delete route for patient states: list, add and edit only.
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/PatientState/GetAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [
            { dataField: "ID", visible: false, sortOrder: "desc" },
            { dataField: "Title", caption: "الحالة" },
            { dataField: "IsReceptionState", caption: "الاستقبال", dataType: "boolean" },
            { dataField: "IsIntensiveCareState", caption: "العناية المركزة", dataType: "boolean" },
            gridButtons([
                { hint: "تعديل", icon: "edit", onClick: function (d) { editor.open($.extend({}, d)); } }
            ])
        ],
        onToolbarPreparing: addButton(function () { editor.open({ ID: 0, IsReceptionState: false, IsIntensiveCareState: false }); })
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }

    var editor = formPopup("#popup", "حالة المريض", [
        required("Title", "الحالة"),
        { dataField: "IsReceptionState", label: { text: "حالة استقبال" }, editorType: "dxCheckBox" },
        { dataField: "IsIntensiveCareState", label: { text: "حالة عناية مركزة" }, editorType: "dxCheckBox" }
    ], function (d) {
        postJson("/api/PatientState/Post", { ID: d.ID || 0, Title: d.Title, IsReceptionState: !!d.IsReceptionState,
            IsIntensiveCareState: !!d.IsIntensiveCareState }, function () { editor.close(); refresh(); });
    });
});
