// Page script of Forms/DiagnoseManagement.aspx
$(function () {
    "use strict";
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
