// Page script of Forms/HospitalVentilatorManagement.aspx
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
    var states = lookup("/api/HospitalVentilatorState/HospitalEquipmentStates");
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/HospitalVentilator/GetAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [
            { dataField: "ID", visible: false, sortOrder: "desc" },
            { dataField: "VentilatorNo", caption: "رقم الجهاز" },
            { dataField: "VentilatorSerialNo", caption: "الرقم التسلسلي" },
            { dataField: "HospitalName", caption: "المستشفى" },
            { dataField: "Title", caption: "الحالة الحالية" },
            gridButtons([
                { hint: "تعديل", icon: "edit", onClick: function (d) {
                    $.getJSON("/api/HospitalVentilator/GetHospitalVentilatorByID/" + d.ID).done(function (r) { if (r) openEditor(r); });
                } },
                { hint: "تغيير الحالة", icon: "refresh", onClick: function (d) {
                    $.getJSON("/api/HospitalVentilator/GetHospitalVentilatorByID/" + d.ID).done(function (r) {
                        stateEditor.open({ ID: d.ID, HospitalEquipmentStateID: r ? r.HospitalVentilatorStatesID : null });
                    });
                } },
                { hint: "سجل الحالات", icon: "clock", onClick: function (d) { showHistory(d.ID); } },
                { hint: "حذف", icon: "trash", onClick: function (d) {
                    confirmDelete(function () { postJson("/api/HospitalVentilator/Delete", { ID: d.ID }, refresh); });
                } }
            ])
        ],
        onToolbarPreparing: addButton(function () { openEditor({ ID: 0, HospitalID: myHospital }); })
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }

    // The first state is chosen when the ventilator is added; later changes go through "change state".
    var editor = formPopup("#popup", "جهاز التنفس", [
        required("HospitalID", "المستشفى", "dxSelectBox", { dataSource: lookup("/api/HospitalRoom/GetHospitalEdit"),
            valueExpr: "ID", displayExpr: "Name", searchEnabled: true, disabled: !!myHospital }),
        required("VentilatorNo", "رقم الجهاز"),
        required("VentilatorSerialNo", "الرقم التسلسلي"),
        { dataField: "HospitalEquipmentStateID", label: { text: "الحالة" }, editorType: "dxSelectBox",
            editorOptions: { dataSource: states, valueExpr: "ID", displayExpr: "Name" } }
    ], function (d) {
        if (!(d.ID > 0) && !d.HospitalEquipmentStateID) { DevExpress.ui.notify("اختر الحالة", "error", 3000); return; }
        postJson("/api/HospitalVentilator/Post", { ID: d.ID || 0, HospitalID: d.HospitalID, VentilatorNo: d.VentilatorNo,
            VentilatorSerialNo: d.VentilatorSerialNo, HospitalEquipmentStateID: d.HospitalEquipmentStateID || 0 },
            function () { editor.close(); refresh(); });
    });
    function openEditor(data) {
        editor.open(data);
        editor.form().itemOption("HospitalEquipmentStateID", "visible", !(data.ID > 0));
    }

    var stateEditor = formPopup("#statePopup", "تغيير حالة الجهاز", [
        required("HospitalEquipmentStateID", "الحالة", "dxSelectBox", { dataSource: states, valueExpr: "ID", displayExpr: "Name" })
    ], function (d) {
        postJson("/api/HospitalVentilator/ChangeState", { ID: d.ID, HospitalEquipmentStateID: d.HospitalEquipmentStateID },
            function () { stateEditor.close(); refresh(); });
    });

    var historyGrid;
    var historyPopup = $("#historyPopup").dxPopup({
        title: "سجل حالات الجهاز", width: 520, height: 420, showCloseButton: true, deferRendering: false,
        contentTemplate: function (c) {
            historyGrid = $("<div>").appendTo(c).dxDataGrid({ showBorders: true, columns: [
                { dataField: "Title", caption: "الحالة" },
                { dataField: "InsertionDate", caption: "التاريخ", dataType: "datetime", format: "yyyy-MM-dd HH:mm" }
            ] }).dxDataGrid("instance");
        }
    }).dxPopup("instance");
    function showHistory(id) {
        $.getJSON("/api/HospitalVentilator/GetHospitalVentilatorStateHistoryByID/" + id).done(function (r) {
            historyPopup.show();
            historyGrid.option("dataSource", r || []);
        });
    }
});
