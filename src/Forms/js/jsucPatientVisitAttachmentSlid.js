// ucPatientVisitAttachmentSlid: the attachments of a visit.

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
