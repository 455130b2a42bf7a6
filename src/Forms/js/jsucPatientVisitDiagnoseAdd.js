// ucPatientVisitDiagnoseAdd: tick the diagnoses of a visit (each tick saves, each untick deletes).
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

window.ucPatientVisitDiagnoseAdd = (function () {
    var pop, list, visitId, busy = false, after;
    $(function () {
        list = $("#daList").dxList({
            items: [], keyExpr: "ID", displayExpr: "DiagnoseTitle", selectionMode: "multiple", showSelectionControls: true,
            searchEnabled: true, searchExpr: "DiagnoseTitle", height: 400,
            onSelectionChanged: function (e) {
                if (busy) return;
                e.addedItems.forEach(function (i) { r3.post("/api/PatientVisitDiagnose/Post", { DiagnoseID: i.ID, PatientVisitID: visitId }); });
                e.removedItems.forEach(function (i) { r3.get("/api/PatientVisitDiagnose/Delete2/" + visitId + "/" + i.ID, r3.say); });
            }
        }).dxList("instance");
    });
    return {
        show: function (id, done) {
            visitId = id; after = done;
            pop = pop || $("<div>").appendTo("body").dxPopup({ title: "التشخيص", width: 500, height: "auto", showCloseButton: true,
                contentTemplate: function () { return $("#ucPatientVisitDiagnoseAddBody").show(); }, onHidden: function () { if (after) after(); } }).dxPopup("instance");
            pop.show();
            busy = true; list.option({ items: [], selectedItemKeys: [] }); busy = false;
            r3.get("/api/PatientVisitDiagnose/GetPatientVisitDiagnose/" + id, function (items) {
                busy = true;
                list.option({ items: items || [], selectedItemKeys: (items || []).filter(function (i) { return i.IsChecked; }).map(function (i) { return i.ID; }) });
                busy = false;
            });
        }
    };
})();
