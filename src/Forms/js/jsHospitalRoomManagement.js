// Page script of Forms/HospitalRoomManagement.aspx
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

    var myHospital = parseInt($("#HideHospitalID").val(), 10) || null;
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/HospitalRoom/GetAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [
            { dataField: "ID", visible: false, sortOrder: "desc" },
            { dataField: "RoomNo", caption: "رقم الغرفة" },
            { dataField: "RoomTitle", caption: "اسم الغرفة" },
            { dataField: "HospitalName", caption: "المستشفى" },
            { dataField: "HospitalBeds", caption: "عدد الأسرة" },
            gridButtons([
                { hint: "تعديل", icon: "edit", onClick: function (d) {
                    $.getJSON("/api/HospitalRoom/GetByID/" + d.ID).done(function (r) { if (r) editor.open(r); });
                } },
                { hint: "حذف", icon: "trash", onClick: function (d) {
                    confirmDelete(function () { postJson("/api/HospitalRoom/Delete", { ID: d.ID }, refresh); });
                } }
            ])
        ],
        onToolbarPreparing: addButton(function () { editor.open({ ID: 0, HospitalID: myHospital }); })
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }

    // The hospital is chosen when the room is added; an edit changes number, title and care type.
    var editor = formPopup("#popup", "الغرفة", [
        { dataField: "HospitalID", label: { text: "المستشفى" }, editorType: "dxSelectBox",
            editorOptions: { dataSource: lookup("/api/HospitalRoom/GetHospitalEdit"), valueExpr: "ID", displayExpr: "Name", searchEnabled: true },
            validationRules: [{ type: "custom", validationCallback: function (o) { return !!o.value || editor.form().option("formData").ID > 0; } }] },
        { dataField: "HospitalName", label: { text: "المستشفى" }, editorOptions: { readOnly: true } },
        required("HospitalCareTypeID", "نوع الرعاية", "dxSelectBox", { dataSource: lookup("/api/HospitalRoom/GetHospitalCareType"),
            valueExpr: "ID", displayExpr: "Name" }),
        required("RoomNo", "رقم الغرفة"),
        required("RoomTitle", "اسم الغرفة")
    ], function (d) {
        postJson("/api/HospitalRoom/Post", { ID: d.ID || 0, HospitalID: d.HospitalID || 0, HospitalCareTypeID: d.HospitalCareTypeID,
            RoomNo: d.RoomNo, RoomTitle: d.RoomTitle }, function () { editor.close(); refresh(); });
    });
    editor.popup.on("showing", function () {
        var f = editor.form(), edit = f.option("formData").ID > 0;
        f.itemOption("HospitalID", "visible", !edit);
        f.itemOption("HospitalName", "visible", edit);
    });
});
