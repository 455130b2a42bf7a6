// ucPatientVisitDiagnoseAdd: tick the diagnoses of a visit (each tick saves, each untick deletes).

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
