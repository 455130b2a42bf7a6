<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ucPatientVisitDiagnose.ascx.cs" Inherits="Re3ayaApp.Forms.us.ucPatientVisitDiagnose" %>
<div id="ucPatientVisitDiagnoseBody" style="display:none">
    <div id="pdDiagnose"></div>
    <div id="pdAdd" style="margin-top:8px"></div>
    <div id="pdGrid" style="margin-top:8px"></div>
</div>
<%: Scripts.Render("~/App/Js/PatientVisitDiagnoseManagement") %>
