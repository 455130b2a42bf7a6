// Page script of Forms/DoctorActivityLog.aspx
$(function () {
    "use strict";
    // HideCurrentUserID is not set by the server: take the user from ?userid=, else the signed-in user.
    var m = /[?&]userid=([^&]*)/i.exec(location.search);
    var userId = (m && decodeURIComponent(m[1])) || $("#HideCurrentUserID").val() || $("#HideUserID").val();
    $("#HideCurrentUserID").val(userId);
    $.getJSON("/api/DoctorActivity/GetDoctorHeaderData/" + encodeURIComponent(userId)).done(function (r) {
        if (r) { $("#userFullName").text(r.UserFullName || ""); $("#jobTitle").text(r.JobTitle || ""); $("#pointCount").text(r.ActivityPointCount); }
    });
    $("#grid").dxDataGrid({
        showBorders: true, paging: { pageSize: 20 },
        dataSource: new DevExpress.data.CustomStore({ loadMode: "raw", load: function () {
            return $.getJSON("/api/DoctorActivity/GetDoctorActivityHistory/" + encodeURIComponent(userId)).then(function (r) { return $.isArray(r) ? r : []; });
        } }),
        columns: [
            { dataField: "ActivityDate", caption: "اليوم", dataType: "date", format: "yyyy-MM-dd" },
            { dataField: "ActivityCount", caption: "عدد الأنشطة" },
            { dataField: "ActivityPointCount", caption: "النقاط" }
        ],
        masterDetail: { enabled: true, template: function (c, o) {
            $("<div>").appendTo(c).dxDataGrid({ dataSource: o.data.ActivityList || [], showBorders: true, columns: [
                { dataField: "ActivityTypeName", caption: "النشاط" },
                { dataField: "ActivityTitle1", caption: "البيان" },
                { dataField: "ActivitySubTitle1", caption: "التفاصيل" },
                { dataField: "ActivityDateTime", caption: "الوقت", dataType: "datetime", format: "yyyy-MM-dd HH:mm" },
                { dataField: "PointCount", caption: "النقاط" }
            ] });
        } }
    });
});
