// Page script of Forms/DiagnoseManagement.aspx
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

    // The tree comes in jstree form: { ID, Parent ("#" for a root, else the parent's id), Text }.
    function load() {
        $.getJSON("/api/Diagnose/BindDiagnoseTree").done(function (r) {
            var items = ($.isArray(r) ? r : []).map(function (x) {
                return { ID: x.ID, ParentID: x.Parent === "#" ? 0 : parseInt(x.Parent, 10), Text: x.Text };
            });
            tree.option({ dataSource: items, expandedRowKeys: items.map(function (x) { return x.ID; }) });
        });
    }
    $("#toolbar").dxButton({ icon: "add", text: "إضافة تشخيص رئيسي", elementAttr: { id: "addButton" },
        onClick: function () { editor.open({ ID: 0, ParentID: null, ParentText: "" }); } });
    var tree = $("#tree").dxTreeList({
        keyExpr: "ID", parentIdExpr: "ParentID", rootValue: 0, dataStructure: "plain", showBorders: true,
        scrolling: { mode: "standard" }, searchPanel: { visible: true },
        columns: [
            { dataField: "Text", caption: "التشخيص" },
            { type: "buttons", width: 150, buttons: [
                { hint: "إضافة فرعي", icon: "add", onClick: function (e) { editor.open({ ID: 0, ParentID: e.row.data.ID, ParentText: e.row.data.Text }); } },
                { hint: "تعديل", icon: "edit", onClick: function (e) {
                    editor.open({ ID: e.row.data.ID, ParentID: e.row.data.ParentID || null, DiagnoseTitle: e.row.data.Text, ParentText: "" });
                } },
                { hint: "حذف", icon: "trash", onClick: function (e) {
                    confirmDelete(function () { $.getJSON("/api/Diagnose/Delete/" + e.row.data.ID).done(function (r) { notifyAnswer(r, load); }); });
                } }
            ] }
        ]
    }).dxTreeList("instance");
    load();

    var editor = formPopup("#popup", "التشخيص", [
        { dataField: "ParentText", label: { text: "التشخيص الرئيسي" }, editorOptions: { readOnly: true } },
        required("DiagnoseTitle", "التشخيص")
    ], function (d) {
        postJson("/api/Diagnose/Post", { ID: d.ID || 0, ParentID: d.ParentID || null, DiagnoseTitle: d.DiagnoseTitle },
            function () { editor.close(); load(); });
    });
});
