// NotificationPage: the signed-in user's notifications, marked read or hidden one by one or all at once.

$(function () {
    var grid = $("#gridNotifications").dxDataGrid({
        dataSource: [], keyExpr: "Id", showBorders: true, columnAutoWidth: true, wordWrapEnabled: true, noDataText: "لا توجد إشعارات",
        filterRow: { visible: true }, paging: { pageSize: 20 },
        columns: [{ dataField: "InsertionDate", caption: "التاريخ", dataType: "datetime", sortOrder: "desc" },
            { dataField: "EmployeeName", caption: "المرسل" }, { dataField: "NotificationMessage", caption: "الإشعار" },
            { dataField: "IsRead", caption: "مقروء", dataType: "boolean" }, { dataField: "IsHidien", caption: "مخفي", dataType: "boolean", filterValue: false },
            { dataField: "PageUrl", caption: "الصفحة", cellTemplate: function (c, o) { if (o.value) $("<a>").attr("href", o.value).text("فتح").appendTo(c); } },
            { type: "buttons", buttons: [
                { text: "قراءة", hint: "read", onClick: function (e) { act("ReadNotification?notificationid=" + e.row.data.Id); } },
                { text: "إخفاء", hint: "hide", onClick: function (e) { act("HideNotification?notificationid=" + e.row.data.Id); } }] }]
    }).dxDataGrid("instance");
    function act(path) {
        $.ajax({ url: "/api/Notification/" + path, type: "POST" }).done(function (n) { r3.say(n > 0 ? "ok" : "لم يتغير شيء"); load(); })
            .fail(function (x) { r3.say(x.status + " " + (x.responseText || "").substring(0, 300)); });
    }
    function load() {
        // The route answers ten days a page (the last ten past the end): read pages until no new day comes.
        var rows = [], seen = {};
        (function page(index) {
            r3.get("/api/Notification/GetNotificationPage?index=" + index, function (days) {
                var added = 0;
                (days || []).forEach(function (d) { if (!seen[d.NotificationDate]) { seen[d.NotificationDate] = true; added++; rows = rows.concat(d.AllDateNotificationList || []); } });
                grid.option("dataSource", rows);
                if (added == 10) page(index + 1);
            });
        })(0);
        r3.get("/api/UserNotification/GetUserNotificationDayList", function (days) {
            $("#notificationDays").empty();
            (days || []).forEach(function (d) { $("<span style='margin-left:12px'>").text(d.NotificationDateFormat + " (" + d.NotificationCount + ")").appendTo("#notificationDays"); });
        });
    }
    $("#btnReadAll").dxButton({ text: "قراءة الكل", onClick: function () { act("ReadAllNotification"); } });
    $("#btnHideAll").dxButton({ text: "إخفاء الكل", onClick: function () { act("HideAllNotification"); } });
    load();
});
