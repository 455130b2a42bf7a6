<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ucPatientVisitMedicalRecordAttachment.ascx.cs" Inherits="Re3ayaApp.Forms.us.ucPatientVisitMedicalRecordAttachment" %>
<div id="ucPatientVisitMedicalRecordAttachmentBody" style="display:none">
    <div id="maDescription"></div>
    <div style="margin-top:8px">الملفات: <input type="file" id="maFiles" multiple="multiple" /></div>
    <div id="maSave" style="margin-top:8px"></div>
</div>
<%: Scripts.Render("~/App/Js/PatientVisitMedicalRecordAttachment") %>
