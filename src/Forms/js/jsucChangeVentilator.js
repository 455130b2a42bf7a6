// ucChangeVentilator: ventilator need and ventilator assignment of a visit.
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
