<%@ Page Title="استقبال المرضى" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="ReceptionPatientManagement.aspx.cs" Inherits="Re3ayaApp.Forms.ReceptionPatientManagement" %>
<%@ Register Src="~/Forms/us/ucPatientVisitMedicalRecordSlid.ascx" TagPrefix="uc" TagName="ucPatientVisitMedicalRecordSlid" %>
<%@ Register Src="~/Forms/us/ucPatientVisitAttachmentSlid.ascx" TagPrefix="uc" TagName="ucPatientVisitAttachmentSlid" %>
<%@ Register Src="~/Forms/us/ucChangeVentilator.ascx" TagPrefix="uc" TagName="ucChangeVentilator" %>
<%@ Register Src="~/Forms/us/ucPatientVisitDiagnoseAdd.ascx" TagPrefix="uc" TagName="ucPatientVisitDiagnoseAdd" %>
<%@ Register Src="~/Forms/us/ucPatientVisitCareAdd.ascx" TagPrefix="uc" TagName="ucPatientVisitCareAdd" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>استقبال المرضى</h3>
    <div id="gridPatients"></div>
    <div id="editPatientBody" style="display:none">
        <div id="editForm"></div>
        <h4>الأقارب المسجلون</h4>
        <div id="gridRelatives"></div>
        <h4>أقارب جدد</h4>
        <div id="gridNewRelatives"></div>
        <div id="btnSavePatient" style="margin-top:8px"></div>
    </div>
    <uc:ucPatientVisitMedicalRecordSlid ID="ucPatientVisitMedicalRecordSlid" runat="server" />
    <uc:ucPatientVisitAttachmentSlid ID="ucPatientVisitAttachmentSlid" runat="server" />
    <uc:ucChangeVentilator ID="ucChangeVentilator" runat="server" />
    <uc:ucPatientVisitDiagnoseAdd ID="ucPatientVisitDiagnoseAdd" runat="server" />
    <uc:ucPatientVisitCareAdd ID="ucPatientVisitCareAdd" runat="server" />
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/ReceptionPatientManagement") %>
</asp:Content>
