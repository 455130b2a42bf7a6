// ucPatientVisitCareAdd: tick the care types of a visit (each tick saves, each untick deletes).

window.ucPatientVisitCareAdd = (function () {
    var pop, list, visitId, busy = false, after;
    $(function () {
        list = $("#caList").dxList({
            items: [], keyExpr: "ID", displayExpr: "Title", selectionMode: "multiple", showSelectionControls: true,
            searchEnabled: true, searchExpr: "Title", height: 400,
            onSelectionChanged: function (e) {
                if (busy) return;
                e.addedItems.forEach(function (i) { r3.post("/api/PatientVisitCare/Post", { HospitalCareTypeID: i.ID, PatientVisitID: visitId }); });
                e.removedItems.forEach(function (i) { r3.get("/api/PatientVisitCare/Delete2/" + visitId + "/" + i.ID, r3.say); });
            }
        }).dxList("instance");
    });
    return {
        show: function (id, done) {
            visitId = id; after = done;
            pop = pop || $("<div>").appendTo("body").dxPopup({ title: "نوع الرعاية", width: 500, height: "auto", showCloseButton: true,
                contentTemplate: function () { return $("#ucPatientVisitCareAddBody").show(); }, onHidden: function () { if (after) after(); } }).dxPopup("instance");
            pop.show();
            busy = true; list.option({ items: [], selectedItemKeys: [] }); busy = false;
            r3.get("/api/PatientVisitCare/GetPatientVisitCare/" + id, function (items) {
                busy = true;
                list.option({ items: items || [], selectedItemKeys: (items || []).filter(function (i) { return i.IsChecked; }).map(function (i) { return i.ID; }) });
                busy = false;
            });
        }
    };
})();
