// ucPatientVisitDiagnose: the diagnoses of a visit as a list (add, delete).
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

window.ucPatientVisitDiagnose = (function () {
    var pop, diag, grid, visitId;
    function load() { grid.option("dataSource", DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/PatientVisitDiagnose/GetAll/" + visitId })); }
    $(function () {
        diag = $("#pdDiagnose").dxSelectBox({ placeholder: "التشخيص", valueExpr: "ID", displayExpr: "Name", searchEnabled: true,
            dataSource: { load: function () { return $.getJSON("/api/PatientVisitDiagnose/GetDiagnoses"); } } }).dxSelectBox("instance");
        $("#pdAdd").dxButton({ text: "إضافة", type: "success", onClick: function () {
            if (diag.option("value")) r3.post("/api/PatientVisitDiagnose/Post", { PatientVisitID: visitId, DiagnoseID: diag.option("value") }, load);
        } });
        grid = $("#pdGrid").dxDataGrid({ dataSource: [], showBorders: true,
            columns: [{ dataField: "Title", caption: "التشخيص" },
                { type: "buttons", buttons: [{ text: "حذف", onClick: function (e) { r3.get("/api/PatientVisitDiagnose/Delete/" + e.row.data.ID, function (r) { r3.say(r); load(); }); } }] }]
        }).dxDataGrid("instance");
    });
    return {
        show: function (id) {
            visitId = id;
            pop = pop || r3.pop("ucPatientVisitDiagnoseBody", "التشخيص", 600);
            diag.option("value", null);
            load(); pop.show();
        }
    };
})();
