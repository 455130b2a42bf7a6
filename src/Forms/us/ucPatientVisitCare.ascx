<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ucPatientVisitCare.ascx.cs" Inherits="Re3ayaApp.Forms.us.ucPatientVisitCare" %>
<div id="ucPatientVisitCareBody" style="display:none">
    <div id="pcType"></div>
    <div id="pcRemark" style="margin-top:8px"></div>
    <div id="pcAdd" style="margin-top:8px"></div>
    <div id="pcGrid" style="margin-top:8px"></div>
</div>
<%: Scripts.Render("~/App/Js/PatientVisitCareManagement") %>
