// Page script of Forms/HospitalOxygenTankRateManagement.aspx
$(function () {
    "use strict";
    // Small helpers: save/delete calls answer "ok" or a message, lookups are plain lists.
    function notifyAnswer(r, done) {
        if (r === "ok") { DevExpress.ui.notify("تم بنجاح", "success", 2000); if (done) done(); }
        else DevExpress.ui.notify(typeof r === "string" && r ? r : "Error", "error", 5000);
    }
    function postJson(url, data, done) {
        return $.ajax({ url: url, type: "POST", contentType: "application/json", data: JSON.stringify(data) })
            .done(function (r) { notifyAnswer(r, done); })
            .fail(function (x) { DevExpress.ui.notify(x.status + " " + x.statusText, "error", 5000); });
    }
    function lookup(url, key) {
        return new DevExpress.data.CustomStore({
            key: key || "ID", loadMode: "raw", cacheRawData: false,
            load: function () { return $.getJSON(url).then(function (r) { return $.isArray(r) ? r : []; }); }
        });
    }
    function confirmDelete(action) {
        DevExpress.ui.dialog.confirm("هل تريد الحذف؟", "حذف").done(function (yes) { if (yes) action(); });
    }
    // A popup holding one dxForm with a save button; open(data) fills the form.
    function formPopup(selector, title, items, onSave) {
        var form;
        var popup = $(selector).dxPopup({
            title: title, width: 520, height: "auto", maxHeight: "90%", showCloseButton: true, deferRendering: false,
            contentTemplate: function (c) {
                form = $("<div>").appendTo(c).dxForm({ items: items, labelLocation: "top" }).dxForm("instance");
            },
            toolbarItems: [{
                widget: "dxButton", toolbar: "bottom", location: "after",
                options: { text: "حفظ", type: "default", elementAttr: { id: selector.substr(1) + "Save" },
                    onClick: function () { if (form.validate().isValid) onSave(form.option("formData")); } }
            }]
        }).dxPopup("instance");
        return {
            popup: popup,
            form: function () { return form; },
            open: function (data) { if (!form) popup.show(); form.option("formData", data); popup.show(); },
            close: function () { popup.hide(); }
        };
    }
    function required(dataField, label, editorType, editorOptions) {
        return { dataField: dataField, label: { text: label }, editorType: editorType, editorOptions: editorOptions,
            validationRules: [{ type: "required" }] };
    }
    function gridButtons(list) {
        return { type: "buttons", width: 40 * list.length + 20, buttons: list.map(function (b) {
            return { hint: b.hint, icon: b.icon, text: b.hint, visible: b.visible, onClick: function (e) { b.onClick(e.row.data); } };
        }) };
    }
    function addButton(onClick) {
        return function (e) {
            e.toolbarOptions.items.unshift({ location: "before", widget: "dxButton",
                options: { icon: "add", text: "إضافة", elementAttr: { id: "addButton" }, onClick: onClick } });
        };
    }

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
