<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ucPatientVisitResidenceAdd.ascx.cs" Inherits="Re3ayaApp.Forms.us.ucPatientVisitResidenceAdd" %>
<div id="ucPatientVisitResidenceAddBody" style="display:none">
    <div id="raBed"></div>
    <div id="raVentilator" style="margin-top:8px"></div>
    <div id="raSave" style="margin-top:8px"></div>
</div>
<%: Scripts.Render("~/App/Js/PatientVisitResidenceAdd") %>
