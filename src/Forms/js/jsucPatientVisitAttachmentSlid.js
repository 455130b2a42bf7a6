// ucPatientVisitAttachmentSlid: the attachments of a visit.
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

window.ucPatientVisitAttachmentSlid = (function () {
    var pop, grid;
    $(function () {
        grid = $("#asGrid").dxDataGrid({
            dataSource: [], showBorders: true, noDataText: "لا توجد مرفقات",
            columns: [{ dataField: "InsertionDate", caption: "التاريخ", dataType: "datetime" },
                { dataField: "AttachmentDescription", caption: "الوصف" },
                { dataField: "AttachmentFileUrl", caption: "الملف", cellTemplate: function (c, o) { $(c).append(r3.link(o.value)); } }]
        }).dxDataGrid("instance");
    });
    return {
        show: function (visitId) {
            pop = pop || r3.pop("ucPatientVisitAttachmentSlidBody", "مرفقات المريض", 800);
            pop.show();
            grid.option("dataSource", []);
            r3.get("/api/PatientVisitAttachment/GetPatientVisitAttachment/" + visitId, function (list) { grid.option("dataSource", list || []); });
        }
    };
})();
