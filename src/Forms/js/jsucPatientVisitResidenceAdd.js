// ucPatientVisitResidenceAdd: give a visit a bed (and a ventilator) in the user's hospital; for another hospital's patient this is a transfer request.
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

window.ucPatientVisitResidenceAdd = (function () {
    var pop, bed, vent, visitId, after;
    $(function () {
        bed = $("#raBed").dxSelectBox({ placeholder: "السرير", valueExpr: "ID", displayExpr: "Name", searchEnabled: true }).dxSelectBox("instance");
        vent = $("#raVentilator").dxSelectBox({ placeholder: "جهاز التنفس (اختياري)", valueExpr: "ID", displayExpr: "Name", showClearButton: true }).dxSelectBox("instance");
        $("#raSave").dxButton({
            text: "حفظ", type: "success", onClick: function () {
                r3.post("/api/PatientVisitResidence/Post", { PatientVisitID: visitId, HospitalBedID: bed.option("value") || 0, HospitalVentilatorID: vent.option("value") },
                    function () { pop.hide(); if (after) after(); });
            }
        });
    });
    return {
        show: function (id, done) {
            visitId = id; after = done;
            pop = pop || r3.pop("ucPatientVisitResidenceAddBody", "حجز سرير", 450);
            bed.option({ items: [], value: null }); vent.option({ items: [], value: null });
            r3.get("/api/PatientVisitResidence/GetHospitalBed", function (l) { bed.option("items", $.isArray(l) ? l : []); });
            r3.get("/api/PatientVisitResidence/GetHospitalVentilator", function (l) { vent.option("items", $.isArray(l) ? l : []); });
            pop.show();
        }
    };
})();
