// Reception: all visits of the user's hospital; complete a patient's data and relatives, print the barcode, discharge (also used by ReceptionPatientManagementDemo).

$(function () {
    var relTypes = { load: function () { return $.getJSON("/api/RelativeType/GetRelativeType"); } };
    var cur, editPop, form, relGrid, newRelGrid, newRels = [];
    var relCols = [{ dataField: "RelativeTypeID", caption: "صلة القرابة", lookup: { dataSource: relTypes, valueExpr: "ID", displayExpr: "Title" } },
        { dataField: "FullName", caption: "الاسم" }, { dataField: "NationalID", caption: "الرقم القومي" },
        { dataField: "Mobile1", caption: "موبايل 1" }, { dataField: "Mobile2", caption: "موبايل 2" }];

    form = $("#editForm").dxForm({ formData: {}, colCount: 2, items: [
        { dataField: "FullName", label: { text: "الاسم" }, isRequired: true },
        { dataField: "Age", label: { text: "السن" }, editorType: "dxNumberBox" },
        { dataField: "NationalID", label: { text: "الرقم القومي" } }, { dataField: "InsuranceNo", label: { text: "رقم التأمين" } },
        { dataField: "Mobile1", label: { text: "موبايل 1" } }, { dataField: "Mobile2", label: { text: "موبايل 2" } }] }).dxForm("instance");
    relGrid = $("#gridRelatives").dxDataGrid({ dataSource: [], showBorders: true, noDataText: "لا يوجد",
        columns: [{ dataField: "Title", caption: "صلة القرابة" }, { dataField: "FullName", caption: "الاسم" }, { dataField: "NationalID", caption: "الرقم القومي" },
            { dataField: "Mobile1", caption: "موبايل 1" }, { dataField: "Mobile2", caption: "موبايل 2" },
            { type: "buttons", buttons: [{ text: "حذف", onClick: function (e) { r3.post("/api/PatientRelative/Delete/" + e.row.data.ID, {}, loadRelatives); } }] }]
    }).dxDataGrid("instance");
    newRelGrid = $("#gridNewRelatives").dxDataGrid({ dataSource: newRels, showBorders: true, columns: relCols,
        editing: { mode: "row", allowAdding: true, allowUpdating: true, allowDeleting: true, texts: { addRow: "إضافة قريب" } } }).dxDataGrid("instance");
    function loadRelatives() { r3.get("/api/PatientRelative/GetPatientRelative/" + cur.PatientID, function (l) { relGrid.option("dataSource", l || []); }); }
    $("#btnSavePatient").dxButton({ text: "حفظ", type: "success", onClick: function () {
        if (!form.validate().isValid) return;
        newRelGrid.saveEditData();
        var d = $.extend({}, form.option("formData"), { ID: cur.PatientID, Relatives: newRels.filter(function (r) { return r.RelativeTypeID; }) });
        r3.post("/api/ReceptionPatientManagement/EditStandardPatientData", d, function () { editPop.hide(); refreshAll(); });
    } });

    function edit(d) {
        cur = d;
        editPop = editPop || r3.pop("editPatientBody", "بيانات المريض", 900);
        newRels.length = 0; newRelGrid.refresh();
        r3.get("/api/ReceptionPatientManagement/BindAllReceptionPatient/" + d.PatientID, function (p) { form.option("formData", p || {}); });
        loadRelatives();
        editPop.show();
    }

    visitGrid("#gridPatients", "/api/ReceptionPatientManagement/BindAllReceptionPatient", [
        ["PatientNo", "رقم المريض"], ["FullName", "الاسم"], ["Age", "السن"], ["NationalID", "الرقم القومي"], ["Mobile1", "الموبايل"],
        ["HospitalName", "المستشفى"], ["RegistrationDate", "تاريخ التسجيل", "datetime"], ["Diagnose", "التشخيص"],
        ["VentilatorNeeded", "جهاز تنفس"], ["ResidanceData", "الإقامة"], ["LastState", "آخر حالة"],
        ["DischargeDate", "تاريخ الخروج", "datetime"], ["ReasonTitle", "سبب الخروج"]],
        rowButtons(["edit", "file", "attachments", "medicalFile", "barcode", "diagnoses", "cares", "ventilator", "discharge"], {
            reasons: "/api/PatientManagement/BindReceptionOutingReason",
            extra: {
                edit: ["بيانات المريض", edit],
                medicalFile: ["الملف الطبي", function (d) {
                    r3.get("/api/ReceptionPatientManagement/GetMedicalFileUrl/" + d.PatientVisitID, function (u) { if (!u) return r3.say("لا يوجد ملف"); var a = r3.link(u)[0]; document.body.appendChild(a); a.click(); $(a).remove(); });
                }],
                barcode: ["الباركود", function (d) { window.open("/Forms/ReportViewer.aspx?name=OutPatientBarCode&transid=" + d.PatientVisitID); }]
            }
        }));
});
