<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ucPatientVisitMedicalRecordSlid.ascx.cs" Inherits="Re3ayaApp.Forms.us.ucPatientVisitMedicalRecordSlid" %>
<div id="ucPatientVisitMedicalRecordSlidBody" style="display:none">
    <table id="msInfo" border="1" cellpadding="3" style="border-collapse:collapse;width:100%"></table>
    <h4>آخر حالة</h4><div id="msLast"></div>
    <h4>جهات الاتصال</h4><ul id="msContacts"></ul>
    <h4>السجلات الطبية</h4><div id="msGrid"></div>
    <div style="margin-top:8px"><a id="msReport" target="_blank">التقرير الطبي</a></div>
</div>
<%: Scripts.Render("~/App/Js/PatientVisitMedicalRecordSlid") %>
