// Page script of Forms/DoctorShiftManagement.aspx
$(function () {
    "use strict";
    function pad(n) { return (n < 10 ? "0" : "") + n; }
    function fmtDate(d) { d = new Date(d); return d.getFullYear() + "-" + pad(d.getMonth() + 1) + "-" + pad(d.getDate()); }
    function fmtTime(d) { d = new Date(d); return pad(d.getHours()) + ":" + pad(d.getMinutes()); }
    function toTime(s) {
        var m = /(\d+):(\d+)\s*(AM|PM)?/i.exec(s || ""); if (!m) return null;
        var h = +m[1], ap = (m[3] || "").toUpperCase();
        if (ap === "PM" && h < 12) h += 12;
        if (ap === "AM" && h === 12) h = 0;
        return new Date(2000, 0, 1, h, +m[2]);
    }
    var myHospital = parseInt($("#HideHospitalID").val(), 10) || null;
    var filter = { HospitalID: myHospital, Date: new Date() };

    // Roster of the chosen day: every doctor of the hospital with the shift he has that day.
    $("#filters").dxForm({
        formData: filter, colCount: 2, labelLocation: "left",
        items: [
            { dataField: "HospitalID", label: { text: "المستشفى" }, editorType: "dxSelectBox",
                editorOptions: { dataSource: lookup("/api/HospitalRoom/GetHospitalEdit"), valueExpr: "ID", displayExpr: "Name", disabled: !!myHospital } },
            { dataField: "Date", label: { text: "اليوم" }, editorType: "dxDateBox", editorOptions: { displayFormat: "yyyy-MM-dd" } }
        ],
        onFieldDataChanged: function () { loadDay(); monthGrid.refresh(); }
    });
    var grid = $("#grid").dxDataGrid({
        showBorders: true, paging: { pageSize: 20 },
        columns: [
            { dataField: "DoctorFullName", caption: "الطبيب" },
            { dataField: "DoctorJobTitle", caption: "الوظيفة" },
            { dataField: "HospitalShiftName", caption: "الوردية" },
            { dataField: "HospitalShiftRange", caption: "الوقت" },
            { dataField: "DoctorAttendanceRange", caption: "الحضور" },
            { dataField: "DoctorShiftState", caption: "حالة الوردية" },
            { dataField: "ShiftConfirmationState", caption: "الاعتماد" },
            gridButtons([
                { hint: "إضافة وردية", icon: "add", onClick: function (d) {
                    openShift({ ID: 0, DoctorID: d.DoctorId, DoctorName: d.DoctorFullName, AttendanceDate: filter.Date });
                } },
                { hint: "اعتماد", icon: "check", visible: function (e) { return !!e.row.data.DoctorShiftID; },
                    onClick: function (d) { openConfirm(d.DoctorShiftID); } },
                { hint: "حذف الوردية", icon: "trash", visible: function (e) { return !!e.row.data.DoctorShiftID; },
                    onClick: function (d) { removeShift(d.DoctorShiftID); } }
            ])
        ]
    }).dxDataGrid("instance");
    function loadDay() {
        if (!filter.HospitalID || !filter.Date) { grid.option("dataSource", []); return; }
        $.getJSON("/api/DoctorShift/GetAllHospitalDoctor/" + filter.HospitalID + "/" + fmtDate(filter.Date)).done(function (r) {
            grid.option("dataSource", $.isArray(r) ? r : []);
        });
    }

    // All shifts of the chosen month.
    var monthGrid = $("#monthGrid").dxDataGrid({
        dataSource: new DevExpress.data.CustomStore({ key: "ID", loadMode: "raw", cacheRawData: false, load: function () {
            return $.getJSON("/api/DoctorShift/GetAllDoctorShift/" + fmtDate(filter.Date)).then(function (r) { return $.isArray(r) ? r : []; });
        } }),
        showBorders: true, paging: { pageSize: 20 },
        columns: [
            { dataField: "DoctorName", caption: "الطبيب" },
            { dataField: "Name", caption: "الوردية" },
            { dataField: "Prefix", caption: "الرمز" },
            { dataField: "StartEvent", caption: "من", dataType: "datetime", format: "yyyy-MM-dd HH:mm" },
            { dataField: "EndEvent", caption: "إلى", dataType: "datetime", format: "yyyy-MM-dd HH:mm" },
            { dataField: "HospitalName", caption: "المستشفى" },
            gridButtons([
                { hint: "تعديل", icon: "edit", onClick: function (d) {
                    $.getJSON("/api/DoctorShift/GetByID/" + d.ID).done(function (r) {
                        if (r) openShift({ ID: r.ID, DoctorID: r.DoctorID, DoctorName: d.DoctorName, HospitalShiftID: r.HospitalShiftID,
                            AttendanceDate: new Date(r.AttendanceDate) });
                    });
                } },
                { hint: "اعتماد", icon: "check", onClick: function (d) { openConfirm(d.ID); } },
                { hint: "حذف", icon: "trash", onClick: function (d) { removeShift(d.ID); } }
            ])
        ]
    }).dxDataGrid("instance");
    function refresh() { loadDay(); monthGrid.refresh(); }
    function removeShift(id) { confirmDelete(function () { postJson("/api/DoctorShift/Delete", { ID: id }, refresh); }); }
    loadDay();

    var shiftEditor = formPopup("#popup", "وردية الطبيب", [
        { dataField: "DoctorName", label: { text: "الطبيب" }, editorOptions: { readOnly: true } },
        required("HospitalShiftID", "الوردية", "dxSelectBox", { valueExpr: "id", displayExpr: "text" }),
        required("AttendanceDate", "التاريخ", "dxDateBox", { displayFormat: "yyyy-MM-dd" })
    ], function (d) {
        postJson("/api/DoctorShift/Post", { ID: d.ID || 0, DoctorID: d.DoctorID, HospitalShiftID: d.HospitalShiftID,
            AttendanceDate: fmtDate(d.AttendanceDate) }, function () { shiftEditor.close(); refresh(); });
    });
    function openShift(data) {
        shiftEditor.open(data);
        shiftEditor.form().getEditor("HospitalShiftID").option("dataSource", lookup("/api/DoctorShift/GetDoctorAllowedShiftList/" + data.DoctorID, "id"));
    }

    // Confirmation of a worked shift: attended or not, with the confirmed times.
    var confirmEditor = formPopup("#confirmPopup", "اعتماد الوردية", [
        { dataField: "DoctorFullName", label: { text: "الطبيب" }, editorOptions: { readOnly: true } },
        { dataField: "HospitalShiftName", label: { text: "الوردية" }, editorOptions: { readOnly: true } },
        required("ConfirmationState", "الحضور", "dxSelectBox", { dataSource: [{ v: "true", t: "حضر" }, { v: "false", t: "لم يحضر" }],
            valueExpr: "v", displayExpr: "t" }),
        { dataField: "TimeFrom", label: { text: "من" }, editorType: "dxDateBox", editorOptions: { type: "time", displayFormat: "HH:mm" } },
        { dataField: "TimeTo", label: { text: "إلى" }, editorType: "dxDateBox", editorOptions: { type: "time", displayFormat: "HH:mm" } }
    ], function (d) {
        var day = fmtDate(d.AttendanceDate);
        postJson("/api/DoctorShiftConfirmation/Post", { ID: d.ID, ConfirmationState: d.ConfirmationState,
            ConfirmationTimeFrom: d.TimeFrom ? day + " " + fmtTime(d.TimeFrom) : null,
            ConfirmationTimeTo: d.TimeTo ? day + " " + fmtTime(d.TimeTo) : null }, function () { confirmEditor.close(); refresh(); });
    });
    function openConfirm(id) {
        $.when($.getJSON("/api/DoctorShift/GetDoctorShiftData/" + id), $.getJSON("/api/DoctorShift/GetByID/" + id)).done(function (a, b) {
            var s = a[0] || {}, r = b[0] || {};
            confirmEditor.open({ ID: id, DoctorFullName: s.DoctorFullName, HospitalShiftName: s.HospitalShiftName,
                AttendanceDate: new Date(r.AttendanceDate), ConfirmationState: "true",
                TimeFrom: toTime(s.DoctorAttendanceFrom || s.HospitalShiftTimeFrom), TimeTo: toTime(s.DoctorAttendanceTo || s.HospitalShiftTimeTo) });
        });
    }
});
