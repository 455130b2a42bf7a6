// NotificationPage: the signed-in user's notifications, marked read or hidden one by one or all at once.
// Shared helpers (repeated in each page/control script; the first one loaded wins).
var r3 = window.r3 = window.r3 || {
    say: function (r) {
        var ok = r === "ok";
        DevExpress.ui.notify(ok ? "تم بنجاح" : (typeof r === "string" ? r : JSON.stringify(r)), ok ? "success" : "error", 4000);
    },
    post: function (url, data, done) {
        return $.ajax({ url: url, type: "POST", contentType: "application/json", data: JSON.stringify(data) })
            .done(function (r) { r3.say(r); if (r === "ok" && done) done(r); })
            .fail(function (x) { r3.say(x.status + " " + (x.responseText || "").substring(0, 300)); });
    },
    get: function (url, done) {
        return $.getJSON(url).done(done).fail(function (x) { r3.say(x.status + " " + (x.responseText || "").substring(0, 300)); });
    },
    pop: function (id, title, width) {
        return $("<div>").appendTo("body").dxPopup({
            title: title, width: width || 600, height: "auto", maxHeight: "90%", showCloseButton: true,
            contentTemplate: function () { return $("#" + id).show(); }
        }).dxPopup("instance");
    },
    files: function (input, done) { // reads the chosen files as data URLs: [{File: "data:..."}]
        var list = input.files ? Array.prototype.slice.call(input.files) : [], out = [];
        if (!list.length) { done(out); return; }
        list.forEach(function (f, i) {
            var rd = new FileReader();
            rd.onload = function () { out[i] = { File: rd.result }; if (out.filter(Boolean).length === list.length) done(out); };
            rd.readAsDataURL(f);
        });
    },
    link: function (url, text) {
        return url ? $("<a>").attr({ href: url, target: "_blank", download: /^data:/.test(url) ? "file" : null }).text(text || "فتح") : "";
    }
};
// Enter in a text box must not submit the page's server form (a postback would lose the work on the page).
$(document).off("keydown.r3").on("keydown.r3", "form .dx-texteditor-input", function (e) { if (e.key === "Enter") e.preventDefault(); });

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
        r3.get("/api/Notification/GetNotificationPage?index=0", function (days) {
            var rows = [];
            (days || []).forEach(function (d) { rows = rows.concat(d.AllDateNotificationList || []); });
            grid.option("dataSource", rows);
        });
        r3.get("/api/UserNotification/GetUserNotificationDayList", function (days) {
            $("#notificationDays").empty();
            (days || []).forEach(function (d) { $("<span style='margin-left:12px'>").text(d.NotificationDateFormat + " (" + d.NotificationCount + ")").appendTo("#notificationDays"); });
        });
    }
    $("#btnReadAll").dxButton({ text: "قراءة الكل", onClick: function () { act("ReadAllNotification"); } });
    $("#btnHideAll").dxButton({ text: "إخفاء الكل", onClick: function () { act("HideAllNotification"); } });
    load();
});
