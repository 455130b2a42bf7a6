// Page script of Forms/UserManagement.aspx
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

    var roles = lookup("/api/UserManagment/GetRoles");       // ID = role name, as Post and UpdateRole expect
    var hospitals = lookup("/api/HospitalRoom/GetHospitalEdit");
    var grid = $("#grid").dxDataGrid({
        dataSource: DevExpress.data.AspNet.createStore({ key: "ID", loadUrl: "/api/UserManagment/GetAll" }),
        remoteOperations: true, paging: { pageSize: 20 }, showBorders: true, filterRow: { visible: true },
        columns: [
            { dataField: "UserName", caption: "اسم الدخول" },
            { dataField: "UserFullName", caption: "الاسم" },
            { dataField: "NationalID", caption: "الرقم القومي" },
            { dataField: "Mobile1", caption: "الجوال" },
            { dataField: "HospitalName", caption: "المستشفى" },
            { dataField: "IsDoctor", caption: "طبيب", dataType: "boolean" },
            { dataField: "IsActive", caption: "نشط", dataType: "boolean" },
            gridButtons([
                { hint: "تعديل", icon: "edit", onClick: function (d) {
                    $.getJSON("/api/UserManagment/BindUserDataToEdit/" + encodeURIComponent(d.ID)).done(function (r) { if (r) editEditor.open(r); });
                } },
                { hint: "الصلاحيات", icon: "key", onClick: function (d) {
                    $.getJSON("/api/UserManagment/GetUserRoleData/" + encodeURIComponent(d.ID)).done(function (role) {
                        roleEditor.open({ ID: d.ID, UserName: d.UserName, RoleID: role || null });
                    });
                } },
                { hint: "إعادة تعيين كلمة المرور", icon: "revert", onClick: function (d) {
                    DevExpress.ui.dialog.confirm("إعادة تعيين كلمة مرور " + d.UserName + "؟", "كلمة المرور").done(function (yes) {
                        if (yes) postJson("/api/UserManagment/ResetPassword", { ID: d.ID });
                    });
                } },
                { hint: "تفعيل / إيقاف", icon: "check", onClick: function (d) { postJson("/api/UserManagment/Active", { ID: d.ID }, refresh); } }
            ])
        ],
        onToolbarPreparing: addButton(function () { addEditor.open({ ID: "0" }); })
    }).dxDataGrid("instance");
    function refresh() { grid.refresh(); }

    function profileItems() {
        return [
            { dataField: "HospitalId", label: { text: "المستشفى" }, editorType: "dxSelectBox",
                editorOptions: { dataSource: hospitals, valueExpr: "ID", displayExpr: "Name", showClearButton: true, searchEnabled: true } },
            required("UserFullName", "الاسم"),
            { dataField: "NationalID", label: { text: "الرقم القومي" } },
            { dataField: "Mobile1", label: { text: "الجوال" } },
            { dataField: "Mobile2", label: { text: "جوال آخر" } },
            { dataField: "JobTitle", label: { text: "الوظيفة" } }
        ];
    }
    function profile(d) {
        return { ID: d.ID, HospitalId: d.HospitalId || null, UserFullName: d.UserFullName, NationalID: d.NationalID,
            Mobile1: d.Mobile1, Mobile2: d.Mobile2, JobTitle: d.JobTitle };
    }

    var addEditor = formPopup("#popup", "مستخدم جديد", [
        required("UserName", "اسم الدخول"),
        { dataField: "Email", label: { text: "البريد الإلكتروني" }, validationRules: [{ type: "email" }] },
        required("Password", "كلمة المرور", "dxTextBox", { mode: "password" }),
        required("RoleID", "الصلاحية", "dxSelectBox", { dataSource: roles, valueExpr: "ID", displayExpr: "Name" })
    ].concat(profileItems()), function (d) {
        var body = profile(d);
        body.ID = "0"; body.UserName = d.UserName; body.Email = d.Email; body.Password = d.Password; body.RoleID = d.RoleID;
        postJson("/api/UserManagment/Post", body, function () { addEditor.close(); refresh(); });
    });

    var editEditor = formPopup("#popup2", "تعديل مستخدم", [
        { dataField: "UserName", label: { text: "اسم الدخول" }, editorOptions: { readOnly: true } }
    ].concat(profileItems()), function (d) {
        postJson("/api/UserManagment/Post", profile(d), function () { editEditor.close(); refresh(); });
    });

    var roleEditor = formPopup("#rolePopup", "صلاحية المستخدم", [
        { dataField: "UserName", label: { text: "اسم الدخول" }, editorOptions: { readOnly: true } },
        required("RoleID", "الصلاحية", "dxSelectBox", { dataSource: roles, valueExpr: "ID", displayExpr: "Name" })
    ], function (d) {
        postJson("/api/UserManagment/UpdateRole", { ID: d.ID, RoleID: d.RoleID }, function () { roleEditor.close(); refresh(); });
    });
});
