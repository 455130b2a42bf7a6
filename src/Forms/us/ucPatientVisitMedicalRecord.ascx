<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ucPatientVisitMedicalRecord.ascx.cs" Inherits="Re3ayaApp.Forms.us.ucPatientVisitMedicalRecord" %>
<div id="ucPatientVisitMedicalRecordBody" style="display:none">
    <div id="mrForm"></div>
    <div>ملف طبي: <input type="file" id="mrFile" /></div>
    <div id="mrAdd" style="margin-top:8px"></div>
    <div id="mrGrid" style="margin-top:8px"></div>
</div>
<%: Scripts.Render("~/App/Js/PatientVisitMedicalRecordManagement") %>
