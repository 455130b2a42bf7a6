<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ucPatientVisitDiagnoseAdd.ascx.cs" Inherits="Re3ayaApp.Forms.us.ucPatientVisitDiagnoseAdd" %>
<div id="ucPatientVisitDiagnoseAddBody" style="display:none">
    <div id="daList"></div>
</div>
<%: Scripts.Render("~/App/Js/PatientVisitDiagnoseAdd") %>
