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
    activityGrid("#grid", userId);
});
