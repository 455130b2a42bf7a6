// ucPatientVisitResidenceAdd: give a visit a bed (and a ventilator) in the user's hospital; for another hospital's patient this is a transfer request.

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
