// Page script of Forms/HospitalManagement.aspx
$(function () {
    "use strict";
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/Hospital/GetAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [
            { dataField: "ID", visible: false, sortOrder: "desc" },
            { dataField: "HospitalName", caption: "اسم المستشفى" },
            { dataField: "HospitalAddress", caption: "العنوان" },
            { dataField: "Latitude", caption: "خط العرض" },
            { dataField: "Longitude", caption: "خط الطول" },
            gridButtons([
                { hint: "تعديل", icon: "edit", onClick: function (d) {
                    $.getJSON("/api/Hospital/GetByID/" + d.ID).done(function (r) { if (r) editor.open(r); });
                } },
                { hint: "حذف", icon: "trash", onClick: function (d) {
                    confirmDelete(function () { postJson("/api/Hospital/Delete", { ID: d.ID }, refresh); });
                } }
            ])
        ],
        onToolbarPreparing: addButton(function () { editor.open({ ID: 0 }); })
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }

    var editor = formPopup("#popup", "المستشفى", [
        required("HospitalName", "اسم المستشفى"),
        required("HospitalAddress", "العنوان"),
        { dataField: "HospitalLogoUrl", label: { text: "رابط الشعار" } },
        { dataField: "Latitude", label: { text: "خط العرض" } },
        { dataField: "Longitude", label: { text: "خط الطول" } }
    ], function (d) {
        postJson("/api/Hospital/Post", {
            ID: d.ID || 0, HospitalName: d.HospitalName, HospitalAddress: d.HospitalAddress,
            HospitalLogoUrl: d.HospitalLogoUrl || "", Latitude: d.Latitude, Longitude: d.Longitude
        }, function () { editor.close(); refresh(); });
    });
});
