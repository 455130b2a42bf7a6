// Page script of Forms/HospitalOxygenTankRateManagement.aspx
$(function () {
    "use strict";
    // Each tank with its last reading; a new reading is posted per tank, and its readings can be listed.
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "id", loadUrl: "/api/OxygenTankRate/GetHospitalOxygenTankLastRateAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [
            { dataField: "id", visible: false, sortOrder: "desc" },
            { dataField: "OxygenTankTitle", caption: "الخزان" },
            { dataField: "OxygenTankTypeTitle", caption: "النوع" },
            { dataField: "HospitalName", caption: "المستشفى" },
            { dataField: "OxygenMinCapacity", caption: "الحد الأدنى" },
            { dataField: "OxygenMaxCapacity", caption: "السعة القصوى" },
            { dataField: "LastReadingValue", caption: "آخر قراءة" },
            { dataField: "lastOxygenRatio", caption: "معدل الاستهلاك", format: { type: "fixedPoint", precision: 2 } },
            { dataField: "RemainingHours", caption: "الساعات المتبقية" },
            gridButtons([
                { hint: "قراءة جديدة", icon: "add", onClick: function (d) {
                    $.getJSON("/api/OxygenTankRate/GetOxygenTankLastRateByTankID/" + d.id).done(function (r) {
                        editor.open({ HospitalOxygenTankID: d.id, OxygenTankTitle: d.OxygenTankTitle,
                            LastReading: r ? r.OxygenReadingValue : null, LastRatio: r ? r.OxygenRatio : null });
                    });
                } },
                { hint: "القراءات", icon: "clock", onClick: function (d) { showRates(d.id); } }
            ])
        ]
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }

    var editor = formPopup("#popup", "قراءة خزان الأكسجين", [
        { dataField: "OxygenTankTitle", label: { text: "الخزان" }, editorOptions: { readOnly: true } },
        { dataField: "LastReading", label: { text: "آخر قراءة" }, editorType: "dxNumberBox", editorOptions: { readOnly: true } },
        { dataField: "LastRatio", label: { text: "آخر معدل" }, editorType: "dxNumberBox", editorOptions: { readOnly: true } },
        required("OxygenReadingValue", "القراءة", "dxNumberBox"),
        { dataField: "OxygenFileUrl", label: { text: "رابط الملف" } }
    ], function (d) {
        postJson("/api/OxygenTankRate/Post", { ID: 0, HospitalOxygenTankID: d.HospitalOxygenTankID,
            OxygenReadingValue: d.OxygenReadingValue, OxygenFileUrl: d.OxygenFileUrl || null },
            function () { editor.close(); refresh(); });
    });

    var ratesGrid, ratesTank = 0;
    var ratesPopup = $("#ratesPopup").dxPopup({
        title: "قراءات الخزان", width: 700, height: 480, showCloseButton: true, deferRendering: false,
        contentTemplate: function (c) {
            ratesGrid = $("<div>").appendTo(c).dxDataGrid({ showBorders: true, paging: { pageSize: 10 },
                columns: [
                    { dataField: "InsertionDate", caption: "التاريخ" },
                    { dataField: "OxygenReadingValue", caption: "القراءة" },
                    { dataField: "OxygenRatio", caption: "المعدل" },
                    gridButtons([{ hint: "حذف", icon: "trash", onClick: function (d) {
                        confirmDelete(function () {
                            postJson("/api/OxygenTankRate/Delete", { ID: d.ID }, function () { showRates(ratesTank); refresh(); });
                        });
                    } }])
                ] }).dxDataGrid("instance");
        }
    }).dxPopup("instance");
    function showRates(id) {
        ratesTank = id;
        ratesPopup.show();
        ratesGrid.option("dataSource", DevExpress.data.AspNet.createStore({ key: "ID",
            loadUrl: "/api/OxygenTankRate/GetHospitalOxygenTankRateListByTankID/" + id }));
        ratesGrid.option("remoteOperations", true);
    }
});
