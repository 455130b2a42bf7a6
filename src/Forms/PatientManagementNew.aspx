<%@ Page Title="مرضى الطوارئ" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="PatientManagementNew.aspx.cs" Inherits="Re3ayaApp.Forms.PatientManagementNew" %>
<%@ Register Src="~/Forms/us/ucPatientVisitMedicalRecordSlid.ascx" TagPrefix="uc" TagName="ucPatientVisitMedicalRecordSlid" %>
<%@ Register Src="~/Forms/us/ucPatientVisitAttachmentSlid.ascx" TagPrefix="uc" TagName="ucPatientVisitAttachmentSlid" %>
<%@ Register Src="~/Forms/us/ucChangeVentilator.ascx" TagPrefix="uc" TagName="ucChangeVentilator" %>
<%@ Register Src="~/Forms/us/ucPatientVisitDiagnoseAdd.ascx" TagPrefix="uc" TagName="ucPatientVisitDiagnoseAdd" %>
<%@ Register Src="~/Forms/us/ucPatientVisitCareAdd.ascx" TagPrefix="uc" TagName="ucPatientVisitCareAdd" %>
<%@ Register Src="~/Forms/us/ucPatientVisitMedicalRecord.ascx" TagPrefix="uc" TagName="ucPatientVisitMedicalRecord" %>
<%@ Register Src="~/Forms/us/ucPatientVisitMedicalRecordAttachment.ascx" TagPrefix="uc" TagName="ucPatientVisitMedicalRecordAttachment" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>مرضى الطوارئ</h3>
    <div id="btnNewPatient"></div>
    <h4>مرضى الطوارئ بالمستشفى</h4>
    <div id="gridHospital"></div>
    <h4>طلبات النقل إلى العناية</h4>
    <div id="gridRequests"></div>
    <h4>مرضى المستشفيات الأخرى</h4>
    <div id="gridOther"></div>
    <div id="newPatientBody" style="display:none">
        <div id="newForm"></div>
        <div>الملف الطبي: <input type="file" id="newMedicalFile" /></div>
        <div>المرفقات: <input type="file" id="newAttachments" multiple="multiple" /></div>
        <h4>الأقارب</h4>
        <div id="gridNewPatientRelatives"></div>
        <div id="btnSaveNewPatient" style="margin-top:8px"></div>
    </div>
    <uc:ucPatientVisitMedicalRecordSlid ID="ucPatientVisitMedicalRecordSlid" runat="server" />
    <uc:ucPatientVisitAttachmentSlid ID="ucPatientVisitAttachmentSlid" runat="server" />
    <uc:ucChangeVentilator ID="ucChangeVentilator" runat="server" />
    <uc:ucPatientVisitDiagnoseAdd ID="ucPatientVisitDiagnoseAdd" runat="server" />
    <uc:ucPatientVisitCareAdd ID="ucPatientVisitCareAdd" runat="server" />
    <uc:ucPatientVisitMedicalRecord ID="ucPatientVisitMedicalRecord" runat="server" />
    <uc:ucPatientVisitMedicalRecordAttachment ID="ucPatientVisitMedicalRecordAttachment" runat="server" />
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/PatientManagement") %>
</asp:Content>
