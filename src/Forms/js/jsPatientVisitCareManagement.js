// ucPatientVisitCare: the care types of a visit as a list (add with a remark, delete).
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

window.ucPatientVisitCare = (function () {
    var pop, type, remark, grid, visitId;
    function load() { grid.option("dataSource", DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/PatientVisitCare/GetAll/" + visitId })); }
    $(function () {
        type = $("#pcType").dxSelectBox({ placeholder: "نوع الرعاية", valueExpr: "ID", displayExpr: "Name", searchEnabled: true,
            dataSource: { load: function () { return $.getJSON("/api/PatientVisitCare/GetHospitalCareTypes"); } } }).dxSelectBox("instance");
        remark = $("#pcRemark").dxTextBox({ placeholder: "ملاحظات" }).dxTextBox("instance");
        $("#pcAdd").dxButton({ text: "إضافة", type: "success", onClick: function () {
            r3.post("/api/PatientVisitCare/Post", { PatientVisitID: visitId, HospitalCareTypeID: type.option("value") || 0, HospitalCareRemark: remark.option("value") }, load);
        } });
        grid = $("#pcGrid").dxDataGrid({ dataSource: [], showBorders: true,
            columns: [{ dataField: "Title", caption: "نوع الرعاية" }, { dataField: "HospitalCareRemark", caption: "ملاحظات" },
                { type: "buttons", buttons: [{ text: "حذف", onClick: function (e) { r3.get("/api/PatientVisitCare/Delete/" + e.row.data.ID, function (r) { r3.say(r); load(); }); } }] }]
        }).dxDataGrid("instance");
    });
    return {
        show: function (id) {
            visitId = id;
            pop = pop || r3.pop("ucPatientVisitCareBody", "الرعاية", 600);
            type.option("value", null); remark.option("value", "");
            load(); pop.show();
        }
    };
})();
