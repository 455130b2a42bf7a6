// ucChangeVentilator: ventilator need and ventilator assignment of a visit.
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
// show(visit, mode, done): visit = {PatientVisitID, IsVentilatorNeeded, HospitalVentilatorID};
// mode "ER" -> api/PatientVisitVentilatorNeedChangeER (need only), "ICU" -> api/PatientVisitVentilatorNeedChange,
// otherwise api/PatientVisitVentilatorNeed. In ICU mode a ventilator can also be swapped (api/PatientVisitChangeVentilator).
window.ucChangeVentilator = (function () {
    var pop, need, vent, change, cur = {}, mode = "", after;
    var urls = { ER: "/api/PatientVisitVentilatorNeedChangeER/Post", ICU: "/api/PatientVisitVentilatorNeedChange/Post", "": "/api/PatientVisitVentilatorNeed/Post" };
    function finish() { pop.hide(); if (after) after(); }
    $(function () {
        need = $("#cvNeed").dxCheckBox({ text: "يحتاج جهاز تنفس صناعي" }).dxCheckBox("instance");
        vent = $("#cvVentilator").dxSelectBox({ placeholder: "جهاز التنفس", valueExpr: "ID", displayExpr: "Name", showClearButton: true }).dxSelectBox("instance");
        $("#cvSave").dxButton({
            text: "حفظ", type: "success", onClick: function () {
                r3.post(urls[mode] || urls[""], { PatientVisitID: cur.PatientVisitID, IsVentilatorNeeded: need.option("value"),
                    HospitalVentilatorID: mode === "ER" ? null : vent.option("value") }, finish);
            }
        });
        change = $("#cvChange").dxButton({
            text: "تغيير الجهاز فقط", onClick: function () {
                r3.post("/api/PatientVisitChangeVentilator/Post", { PatientVisitID: cur.PatientVisitID, HospitalVentilatorID: vent.option("value") }, finish);
            }
        }).dxButton("instance");
    });
    return {
        show: function (visit, m, done) {
            cur = visit; mode = m || ""; after = done;
            pop = pop || r3.pop("ucChangeVentilatorBody", "جهاز التنفس الصناعي", 450);
            need.option("value", !!visit.IsVentilatorNeeded);
            $("#cvVentilator").toggle(mode !== "ER");
            change.option("visible", mode === "ICU");
            vent.option({ items: [], value: null });
            if (mode !== "ER")
                r3.get("/api/PatientVisitResidence/GetPatientVentilator/" + (visit.HospitalVentilatorID || 0), function (list) {
                    vent.option({ items: $.isArray(list) ? list : [], value: visit.HospitalVentilatorID || null });
                });
            pop.show();
        }
    };
})();
