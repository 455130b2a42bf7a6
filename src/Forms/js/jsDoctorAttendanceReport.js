// Page script of Forms/DoctorAttendanceReport.aspx
$(function () {
    "use strict";
    // The signed-in doctor's shifts up to today, with check-in / check-out on the shift that allows it.
    function loadState() {
        $.getJSON("/api/AttendanceLog/GetLastAttendanceType").done(function (r) { $("#attendanceState").text(r || "-"); });
    }
    var grid = $("#grid").dxDataGrid({
        dataSource: new DevExpress.data.CustomStore({ key: "_doctorshiftid", loadMode: "raw", cacheRawData: false, load: function () {
            return $.getJSON("/api/DoctorShift/GetDoctorAttendanceShiftList").then(function (r) { return $.isArray(r) ? r : []; });
        } }),
        showBorders: true, paging: { pageSize: 20 },
        columns: [
            { dataField: "_attendancewtatus", caption: "اليوم" },
            { dataField: "_hospitalshiftname", caption: "الوردية" },
            { dataField: "_hospitalshiftrange", caption: "وقت الوردية" },
            { dataField: "_attendancerange", caption: "الحضور والانصراف" },
            { dataField: "_doctorshiftstate", caption: "الحالة" },
            { dataField: "_shiftconfirmationstate", caption: "الاعتماد" },
            gridButtons([
                { hint: "تسجيل حضور", icon: "login", visible: function (e) { return e.row.data._doctorstartshiftallowed === true; },
                    onClick: function (d) { attend(d._doctorshiftid, true); } },
                { hint: "تسجيل انصراف", icon: "export", visible: function (e) { return e.row.data._doctorendshiftallowed === true; },
                    onClick: function (d) { attend(d._doctorshiftid, false); } }
            ])
        ]
    }).dxDataGrid("instance");
    function attend(id, coming) {
        postJson("/api/ShiftAttendanceLog/Post", { DoctorShiftID: id, AttendanceType: coming }, function () { grid.refresh(); loadState(); });
    }
    loadState();
});
