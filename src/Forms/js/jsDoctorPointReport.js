// Page script of Forms/DoctorPointReport.aspx
$(function () {
    "use strict";
    // The signed-in user's points and activity history, and the other doctors of the hospital.
    var userId = $("#HideUserID").val(), hospitalId = parseInt($("#HideHospitalID").val(), 10) || 0;
    $.getJSON("/api/DoctorActivity/GetDoctorHeaderData").done(function (r) {
        if (r) { $("#pointCount").text(r.ActivityPointCount); $("#activityCount").text(r.ActivityPrizeCount); }
    });
    activityGrid("#grid", userId);
    $("#doctorGrid").dxDataGrid({
        showBorders: true, paging: { pageSize: 20 },
        dataSource: new DevExpress.data.CustomStore({ loadMode: "raw", load: function () {
            if (!userId || !hospitalId) return [];
            return $.getJSON("/api/DoctorActivity/GetOtherDoctorList/" + encodeURIComponent(userId) + "/" + hospitalId)
                .then(function (r) { return $.isArray(r) ? r : []; });
        } }),
        columns: [
            { dataField: "FullName", caption: "الطبيب", cellTemplate: function (c, o) {
                $("<a>").attr("href", "DoctorActivityLog?userid=" + encodeURIComponent(o.data.UserId)).text(o.value || "").appendTo(c);
            } }
        ]
    });
});
