// Helpers of the set-up, user and roster page scripts (~/bundles/custom, rendered by the master page).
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
// A popup listing an equipment's states (Title, InsertionDate); the returned show(id) loads url + id.
function stateHistory(selector, title, url) {
    var grid;
    var popup = $(selector).dxPopup({
        title: title, width: 520, height: 420, showCloseButton: true, deferRendering: false,
        contentTemplate: function (c) {
            grid = $("<div>").appendTo(c).dxDataGrid({ showBorders: true, columns: [
                { dataField: "Title", caption: "الحالة" },
                { dataField: "InsertionDate", caption: "التاريخ", dataType: "datetime", format: "yyyy-MM-dd HH:mm" }
            ] }).dxDataGrid("instance");
        }
    }).dxPopup("instance");
    return function (id) {
        $.getJSON(url + id).done(function (r) {
            popup.show();
            grid.option("dataSource", r || []);
        });
    };
}
// A user's activity history by day (GetDoctorActivityHistory), each day opening its activities.
function activityGrid(selector, userId) {
    $(selector).dxDataGrid({
        showBorders: true, paging: { pageSize: 20 },
        dataSource: new DevExpress.data.CustomStore({ loadMode: "raw", load: function () {
            return $.getJSON("/api/DoctorActivity/GetDoctorActivityHistory/" + encodeURIComponent(userId)).then(function (r) { return $.isArray(r) ? r : []; });
        } }),
        columns: [
            { dataField: "ActivityDate", caption: "اليوم", dataType: "date", format: "yyyy-MM-dd" },
            { dataField: "ActivityCount", caption: "عدد الأنشطة" },
            { dataField: "ActivityPointCount", caption: "النقاط" }
        ],
        masterDetail: { enabled: true, template: function (c, o) {
            $("<div>").appendTo(c).dxDataGrid({ dataSource: o.data.ActivityList || [], showBorders: true, columns: [
                { dataField: "ActivityTypeName", caption: "النشاط" },
                { dataField: "ActivityTitle1", caption: "البيان" },
                { dataField: "ActivitySubTitle1", caption: "التفاصيل" },
                { dataField: "ActivityDateTime", caption: "الوقت", dataType: "datetime", format: "yyyy-MM-dd HH:mm" },
                { dataField: "PointCount", caption: "النقاط" }
            ] });
        } }
    });
}
