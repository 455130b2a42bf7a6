// Page script of Forms/RelativeTypeManagement.aspx
$(function () {
    "use strict";
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/RelativeType/GetAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [
            { dataField: "ID", visible: false, sortOrder: "desc" },
            { dataField: "Title", caption: "درجة القرابة" },
            gridButtons([
                { hint: "تعديل", icon: "edit", onClick: function (d) { editor.open({ ID: d.ID, Title: d.Title }); } },
                { hint: "حذف", icon: "trash", onClick: function (d) {
                    confirmDelete(function () { postJson("/api/RelativeType/Delete", { ID: d.ID }, refresh); });
                } }
            ])
        ],
        onToolbarPreparing: addButton(function () { editor.open({ ID: 0 }); })
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }

    var editor = formPopup("#popup", "درجة القرابة", [required("Title", "درجة القرابة")], function (d) {
        postJson("/api/RelativeType/Post", { ID: d.ID || 0, Title: d.Title }, function () { editor.close(); refresh(); });
    });
});
