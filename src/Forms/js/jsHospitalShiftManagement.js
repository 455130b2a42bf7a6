// Page script of Forms/HospitalShiftManagement.aspx
$(function () {
    "use strict";
    function pad(n) { return (n < 10 ? "0" : "") + n; }
    function toTime(s) { var p = String(s || "0:0").split(":"); return new Date(2000, 0, 1, +p[0], +p[1]); }
    function fmtTime(d) { d = new Date(d); return pad(d.getHours()) + ":" + pad(d.getMinutes()); }
    var myHospital = parseInt($("#HideHospitalID").val(), 10) || null;

    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/HospitalShift/GetHospitalShiftAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [
            { dataField: "ID", visible: false, sortOrder: "desc" },
            { dataField: "Name", caption: "الوردية" },
            { dataField: "Prefix", caption: "الرمز" },
            { dataField: "TimeFrom", caption: "من" },
            { dataField: "TimeTo", caption: "إلى" },
            { dataField: "HospitalName", caption: "المستشفى" },
            gridButtons([
                { hint: "تعديل", icon: "edit", onClick: function (d) {
                    $.getJSON("/api/HospitalShift/GetByID/" + d.ID).done(function (r) {
                        if (r) editor.open({ ID: r.ID, Name: r.Name, Prefix: r.Prefix, HospitalID: r.HospitalID,
                            TimeFrom: toTime(r.TimeFrom), TimeTo: toTime(r.TimeTo) });
                    });
                } },
                { hint: "حذف", icon: "trash", onClick: function (d) {
                    confirmDelete(function () { postJson("/api/HospitalShift/Delete", { ID: d.ID }, refresh); });
                } }
            ])
        ],
        onToolbarPreparing: addButton(function () { editor.open({ ID: 0, HospitalID: myHospital }); })
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }

    var editor = formPopup("#popup", "الوردية", [
        required("HospitalID", "المستشفى", "dxSelectBox", { dataSource: lookup("/api/HospitalRoom/GetHospitalEdit"),
            valueExpr: "ID", displayExpr: "Name", searchEnabled: true, disabled: !!myHospital }),
        required("Name", "الوردية"),
        required("Prefix", "الرمز"),
        required("TimeFrom", "من", "dxDateBox", { type: "time", displayFormat: "HH:mm" }),
        required("TimeTo", "إلى", "dxDateBox", { type: "time", displayFormat: "HH:mm" })
    ], function (d) {
        postJson("/api/HospitalShift/Post", { ID: d.ID || 0, HospitalID: d.HospitalID, Name: d.Name, Prefix: d.Prefix,
            TimeFrom: fmtTime(d.TimeFrom), TimeTo: fmtTime(d.TimeTo) }, function () { editor.close(); refresh(); });
    });
});
