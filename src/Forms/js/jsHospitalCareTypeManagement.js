// Page script of Forms/HospitalCareTypeManagement.aspx
$(function () {
    "use strict";
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/HospitalCareType/GetAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [
            { dataField: "ID", visible: false, sortOrder: "desc" },
            { dataField: "Title", caption: "نوع الرعاية" },
            gridButtons([
                { hint: "تعديل", icon: "edit", onClick: function (d) {
                    $.getJSON("/api/HospitalCareType/GetByID/" + d.ID).done(function (title) { editor.open({ ID: d.ID, Title: title }); });
                } },
                { hint: "حذف", icon: "trash", onClick: function (d) {
                    confirmDelete(function () { postJson("/api/HospitalCareType/Delete", { ID: d.ID }, refresh); });
                } }
            ])
        ],
        onToolbarPreparing: addButton(function () { editor.open({ ID: 0 }); })
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }

    var editor = formPopup("#popup", "نوع الرعاية", [required("Title", "نوع الرعاية")], function (d) {
        postJson("/api/HospitalCareType/Post", { ID: d.ID || 0, Title: d.Title }, function () { editor.close(); refresh(); });
    });
});
