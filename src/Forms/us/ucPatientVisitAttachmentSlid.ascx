<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ucPatientVisitAttachmentSlid.ascx.cs" Inherits="Re3ayaApp.Forms.us.ucPatientVisitAttachmentSlid" %>
<div id="ucPatientVisitAttachmentSlidBody" style="display:none">
    <div id="asGrid"></div>
</div>
<%: Scripts.Render("~/App/Js/PatientVisitAttachmentSlid") %>
