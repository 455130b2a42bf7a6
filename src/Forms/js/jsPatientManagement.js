// ER: register a patient (with relatives, care types, diagnoses, first record, attachments); the hospital's ER patients, the transfer requests for them and other hospitals' patients (also used by PatientManagementNew).

$(function () {
    var rels = [], pop, form, relGrid;
    var load = function (url) { return { load: function () { return $.getJSON(url); } }; };
    form = $("#newForm").dxForm({ formData: {}, colCount: 2, items: [
        { dataField: "FullName", label: { text: "الاسم" }, isRequired: true },
        { dataField: "Sex", label: { text: "النوع" }, editorType: "dxSelectBox", editorOptions: { items: [{ ID: true, Name: "ذكر" }, { ID: false, Name: "أنثى" }], valueExpr: "ID", displayExpr: "Name" } },
        { dataField: "Age", label: { text: "السن" }, editorType: "dxNumberBox" },
        { dataField: "BirthDate", label: { text: "تاريخ الميلاد (dd/MM/yyyy)" } },
        { dataField: "NationalID", label: { text: "الرقم القومي" } }, { dataField: "InsuranceNo", label: { text: "رقم التأمين" } },
        { dataField: "Mobile1", label: { text: "موبايل 1" } }, { dataField: "Mobile2", label: { text: "موبايل 2" } },
        { dataField: "PatientStateID", label: { text: "حالة الدخول" }, isRequired: true, editorType: "dxSelectBox",
            editorOptions: { dataSource: { load: function () { // entry states; all states when none is marked for entry
                return $.getJSON("/api/PatientVisitMedicalRecord/GetPatientEntryStates").then(function (l) { return l.length ? l : $.getJSON("/api/PatientVisitMedicalRecord/GetPatientStates"); });
            } }, valueExpr: "ID", displayExpr: "Name" } },
        { dataField: "OxygenLevel", label: { text: "نسبة الأكسجين" }, editorType: "dxNumberBox" },
        { dataField: "DiagnoseIDs", label: { text: "التشخيص" }, editorType: "dxTagBox",
            editorOptions: { dataSource: load("/api/PatientVisitDiagnose/GetDiagnoses"), valueExpr: "ID", displayExpr: "Name", searchEnabled: true } },
        { dataField: "CareIDs", label: { text: "الرعاية" }, editorType: "dxTagBox",
            editorOptions: { dataSource: load("/api/RelativeType/BindMedicalCare"), valueExpr: "ID", displayExpr: "Title", searchEnabled: true } },
        { dataField: "IsVentilatorNeeded", label: { text: "يحتاج جهاز تنفس" }, editorType: "dxCheckBox" },
        { dataField: "MedicalDescription", label: { text: "الوصف" }, editorType: "dxTextArea", colSpan: 2 }] }).dxForm("instance");
    relGrid = $("#gridNewPatientRelatives").dxDataGrid({ dataSource: rels, showBorders: true,
        editing: { mode: "row", allowAdding: true, allowUpdating: true, allowDeleting: true, texts: { addRow: "إضافة قريب" } },
        columns: [{ dataField: "RelativeTypeID", caption: "صلة القرابة", lookup: { dataSource: load("/api/RelativeType/GetRelativeType"), valueExpr: "ID", displayExpr: "Title" } },
            { dataField: "FullName", caption: "الاسم" }, { dataField: "NationalID", caption: "الرقم القومي" },
            { dataField: "Mobile1", caption: "موبايل 1" }, { dataField: "Mobile2", caption: "موبايل 2" }] }).dxDataGrid("instance");
    $("#btnSaveNewPatient").dxButton({ text: "حفظ", type: "success", onClick: function () {
        if (!form.validate().isValid) return;
        relGrid.saveEditData();
        var f = form.option("formData");
        r3.files($("#newMedicalFile")[0], function (medical) {
            r3.files($("#newAttachments")[0], function (attachments) {
                var d = $.extend({}, f, {
                    HospitalID: +$("#HideHospitalID").val() || 0, IsVentilatorNeeded: !!f.IsVentilatorNeeded,
                    Diagnoses: (f.DiagnoseIDs || []).map(function (id) { return { DiagnoseID: id }; }),
                    Activity: (f.CareIDs || []).map(function (id) { return { HospitalCareTypeID: id }; }),
                    Relatives: rels.filter(function (r) { return r.RelativeTypeID; }),
                    MedicalFileUrl: medical.length ? medical[0].File : null, AttachFileUrl: attachments
                });
                delete d.DiagnoseIDs; delete d.CareIDs;
                r3.post("/api/PatientManagement/Post", d, function () { pop.hide(); refreshAll(); });
            });
        });
    } });
    $("#btnNewPatient").dxButton({ text: "تسجيل مريض جديد", type: "default", onClick: function () {
        pop = pop || r3.pop("newPatientBody", "تسجيل مريض جديد", 900);
        form.resetValues(); rels.length = 0; relGrid.refresh(); $("#newMedicalFile, #newAttachments").val("");
        pop.show();
    } });

    var base = [["PatientNo", "رقم المريض"], ["FullName", "الاسم"], ["Age", "السن"], ["RegistrationDate", "تاريخ التسجيل", "datetime"],
        ["Diagnose", "التشخيص"], ["IsVentilatorNeeded", "يحتاج جهاز تنفس", "boolean"], ["LastPatientVisitMedicalRecordStateTitle", "آخر حالة"]];
    visitGrid("#gridHospital", "/api/Patient/GetHospitalPatient", base,
        rowButtons(["file", "records", "attachments", "attach", "diagnoses", "cares", "ventilator", "discharge"],
            { ventilatorMode: "ER", reasons: "/api/PatientManagement/BindReceptionOutingReason" }));
    var decide = function (route) { return function (d) { r3.post("/api/PatientManagement/" + route, { PatientVisitID: d.PatientVisitID }, refreshAll); }; };
    visitGrid("#gridRequests", "/api/Patient/GetReceptionPatient", base.concat([["LastPatientVisitResidenceHospital", "مستشفى العناية"],
        ["RoomNo", "الغرفة"], ["BedNo", "السرير"], ["IsApproved", "تمت الموافقة", "boolean"], ["LastPatientVisitResidenceDoctorName", "الطبيب"]]),
        rowButtons(["file", "accept", "reject", "confirm", "cancel"], { extra: {
            accept: ["قبول", decide("AcceptPatientVisitResidince")], reject: ["رفض", decide("RejectPatientVisitResidince")],
            confirm: ["تأكيد النقل", decide("ConfirmPatientVisitResidince")], cancel: ["إلغاء", decide("CancelPatientVisitResidince")] } }));
    visitGrid("#gridOther", "/api/Patient/GetOtherHospitalPatient", [["HospitalName", "المستشفى"]].concat(base), rowButtons(["file"]));
});
