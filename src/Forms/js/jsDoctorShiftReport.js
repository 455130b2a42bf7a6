// Page script of Forms/DoctorShiftReport.aspx
$(function () {
    "use strict";
    function pad(n) { return (n < 10 ? "0" : "") + n; }
    function fmtDate(d) { d = new Date(d); return d.getFullYear() + "-" + pad(d.getMonth() + 1) + "-" + pad(d.getDate()); }

    // The signed-in doctor's coming shifts.
    $("#grid").dxDataGrid({
        dataSource: new DevExpress.data.CustomStore({ key: "_doctorshiftid", loadMode: "raw", load: function () {
            return $.getJSON("/api/DoctorShift/GetDoctorScheduledShiftList").then(function (r) { return $.isArray(r) ? r : []; });
        } }),
        showBorders: true, paging: { pageSize: 20 },
        columns: [
            { dataField: "AttendanceDate", caption: "اليوم" },
            { dataField: "_hospitalshiftname", caption: "الوردية" },
            { dataField: "_hospitalshiftprefix", caption: "الرمز" },
            { dataField: "_hospitalshiftrange", caption: "الوقت" },
            { dataField: "_doctorshiftstate", caption: "الحالة" },
            { dataField: "_shiftconfirmationstate", caption: "الاعتماد" }
        ]
    });

    // The month's roster.
    var month = new Date();
    $("#monthDate").dxDateBox({ value: month, displayFormat: "yyyy-MM", calendarOptions: { maxZoomLevel: "year" }, width: 200,
        onValueChanged: function (e) { month = e.value || new Date(); monthGrid.refresh(); } });
    var monthGrid = $("#monthGrid").dxDataGrid({
        dataSource: new DevExpress.data.CustomStore({ key: "ID", loadMode: "raw", cacheRawData: false, load: function () {
            return $.getJSON("/api/DoctorShift/GetAllDoctorShift/" + fmtDate(month)).then(function (r) { return $.isArray(r) ? r : []; });
        } }),
        showBorders: true, paging: { pageSize: 20 },
        columns: [
            { dataField: "DoctorName", caption: "الطبيب" },
            { dataField: "Name", caption: "الوردية" },
            { dataField: "Prefix", caption: "الرمز" },
            { dataField: "StartEvent", caption: "من", dataType: "datetime", format: "yyyy-MM-dd HH:mm" },
            { dataField: "EndEvent", caption: "إلى", dataType: "datetime", format: "yyyy-MM-dd HH:mm" },
            { dataField: "HospitalName", caption: "المستشفى" }
        ]
    }).dxDataGrid("instance");
});
