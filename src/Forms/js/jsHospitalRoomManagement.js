// Page script of Forms/HospitalRoomManagement.aspx
$(function () {
    "use strict";
    var myHospital = parseInt($("#HideHospitalID").val(), 10) || null;
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/HospitalRoom/GetAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [
            { dataField: "ID", visible: false, sortOrder: "desc" },
            { dataField: "RoomNo", caption: "رقم الغرفة" },
            { dataField: "RoomTitle", caption: "اسم الغرفة" },
            { dataField: "HospitalName", caption: "المستشفى" },
            { dataField: "HospitalBeds", caption: "عدد الأسرة" },
            gridButtons([
                { hint: "تعديل", icon: "edit", onClick: function (d) {
                    $.getJSON("/api/HospitalRoom/GetByID/" + d.ID).done(function (r) { if (r) editor.open(r); });
                } },
                { hint: "حذف", icon: "trash", onClick: function (d) {
                    confirmDelete(function () { postJson("/api/HospitalRoom/Delete", { ID: d.ID }, refresh); });
                } }
            ])
        ],
        onToolbarPreparing: addButton(function () { editor.open({ ID: 0, HospitalID: myHospital }); })
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }

    // The hospital is chosen when the room is added; an edit changes number, title and care type.
    var editor = formPopup("#popup", "الغرفة", [
        { dataField: "HospitalID", label: { text: "المستشفى" }, editorType: "dxSelectBox",
            editorOptions: { dataSource: lookup("/api/HospitalRoom/GetHospitalEdit"), valueExpr: "ID", displayExpr: "Name", searchEnabled: true },
            validationRules: [{ type: "custom", validationCallback: function (o) { return !!o.value || editor.form().option("formData").ID > 0; } }] },
        { dataField: "HospitalName", label: { text: "المستشفى" }, editorOptions: { readOnly: true } },
        required("HospitalCareTypeID", "نوع الرعاية", "dxSelectBox", { dataSource: lookup("/api/HospitalRoom/GetHospitalCareType"),
            valueExpr: "ID", displayExpr: "Name" }),
        required("RoomNo", "رقم الغرفة"),
        required("RoomTitle", "اسم الغرفة")
    ], function (d) {
        postJson("/api/HospitalRoom/Post", { ID: d.ID || 0, HospitalID: d.HospitalID || 0, HospitalCareTypeID: d.HospitalCareTypeID,
            RoomNo: d.RoomNo, RoomTitle: d.RoomTitle }, function () { editor.close(); refresh(); });
    });
    editor.popup.on("showing", function () {
        var f = editor.form(), edit = f.option("formData").ID > 0;
        f.itemOption("HospitalID", "visible", !edit);
        f.itemOption("HospitalName", "visible", edit);
    });
});
