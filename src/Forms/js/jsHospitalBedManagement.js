// Page script of Forms/HospitalBedManagement.aspx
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

    // A bed's care types are kept as one string of care type ids separated by commas.
    var careTypes = {};
    var careStore = lookup("/api/RelativeType/BindMedicalCare");
    var bedStates = lookup("/api/HospitalBed/HospitalEquipmentStates");
    function careTitles(list) {
        return String(list || "").split(",").filter(function (x) { return x; })
            .map(function (x) { return careTypes[x] || x; }).join("، ");
    }
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/HospitalBed/GetAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true,
        columns: [
            { dataField: "ID", visible: false, sortOrder: "desc" },
            { dataField: "BedNo", caption: "رقم السرير" },
            { dataField: "RoomTitle", caption: "الغرفة" },
            { dataField: "HospitalName", caption: "المستشفى" },
            { dataField: "HospitalCareTypeList", caption: "أنواع الرعاية", calculateDisplayValue: function (r) { return careTitles(r.HospitalCareTypeList); } },
            { dataField: "Title", caption: "الحالة الحالية" },
            gridButtons([
                { hint: "تعديل", icon: "edit", onClick: function (d) {
                    $.getJSON("/api/HospitalBed/GetAllHospitalBedByID/" + d.ID).done(function (r) { if (r) openEditor(r); });
                } },
                { hint: "تغيير الحالة", icon: "refresh", onClick: function (d) { stateEditor.open({ ID: d.ID }); } },
                { hint: "سجل الحالات", icon: "clock", onClick: function (d) { showHistory(d.ID); } },
                { hint: "حذف", icon: "trash", onClick: function (d) {
                    confirmDelete(function () { postJson("/api/HospitalBed/Delete", { ID: d.ID }, refresh); });
                } }
            ])
        ],
        onToolbarPreparing: addButton(function () { openEditor({ ID: 0 }); })
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }
    careStore.load().done(function (list) {
        list.forEach(function (c) { careTypes[c.ID] = c.Title; });
        grid.repaint();
    });

    var editor = formPopup("#popup", "السرير", [
        required("HospitalRoomID", "الغرفة", "dxSelectBox", { dataSource: lookup("/api/HospitalBed/GetHospitalRooms"),
            valueExpr: "ID", displayExpr: "Name", searchEnabled: true }),
        required("BedNo", "رقم السرير"),
        { dataField: "CareTypes", label: { text: "أنواع الرعاية" }, editorType: "dxTagBox",
            editorOptions: { dataSource: careStore, valueExpr: "ID", displayExpr: "Title", showSelectionControls: true } },
        { dataField: "HospitalEquipmentStateID", label: { text: "الحالة" }, editorType: "dxSelectBox",
            editorOptions: { dataSource: bedStates, valueExpr: "ID", displayExpr: "Name" } }
    ], function (d) {
        if (!(d.ID > 0) && !d.HospitalEquipmentStateID) { DevExpress.ui.notify("اختر الحالة", "error", 3000); return; }
        postJson("/api/HospitalBed/Post", { ID: d.ID || 0, HospitalRoomID: d.HospitalRoomID, BedNo: d.BedNo,
            HospitalCareTypeList: (d.CareTypes || []).join(","), HospitalEquipmentStateID: d.HospitalEquipmentStateID || 0 },
            function () { editor.close(); refresh(); });
    });
    function openEditor(data) {
        data.CareTypes = String(data.HospitalCareTypeList || "").split(",").filter(function (x) { return x; })
            .map(function (x) { return parseInt(x, 10); });
        editor.open(data);
        editor.form().itemOption("HospitalEquipmentStateID", "visible", !(data.ID > 0));
    }

    var stateEditor = formPopup("#statePopup", "تغيير حالة السرير", [
        required("HospitalEquipmentStateID", "الحالة", "dxSelectBox", { dataSource: bedStates, valueExpr: "ID", displayExpr: "Name" })
    ], function (d) {
        postJson("/api/HospitalBed/ChangeState", { ID: d.ID, HospitalEquipmentStateID: d.HospitalEquipmentStateID },
            function () { stateEditor.close(); refresh(); });
    });

    var historyGrid;
    var historyPopup = $("#historyPopup").dxPopup({
        title: "سجل حالات السرير", width: 520, height: 420, showCloseButton: true, deferRendering: false,
        contentTemplate: function (c) {
            historyGrid = $("<div>").appendTo(c).dxDataGrid({ showBorders: true, columns: [
                { dataField: "Title", caption: "الحالة" },
                { dataField: "InsertionDate", caption: "التاريخ", dataType: "datetime", format: "yyyy-MM-dd HH:mm" }
            ] }).dxDataGrid("instance");
        }
    }).dxPopup("instance");
    function showHistory(id) {
        $.getJSON("/api/HospitalBed/GetHospitalBedStateHistoryByID/" + id).done(function (r) {
            historyPopup.show();
            historyGrid.option("dataSource", r || []);
        });
    }
});
