// Page script of Forms/UserManagement.aspx
$(function () {
    "use strict";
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
