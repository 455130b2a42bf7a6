<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ucPatientVisitCareAdd.ascx.cs" Inherits="Re3ayaApp.Forms.us.ucPatientVisitCareAdd" %>
<div id="ucPatientVisitCareAddBody" style="display:none">
    <div id="caList"></div>
</div>
<%: Scripts.Render("~/App/Js/PatientVisitCareAdd") %>
