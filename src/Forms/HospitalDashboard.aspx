<%@ Page Title="لوحة المستشفى" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="HospitalDashboard.aspx.cs" Inherits="Re3ayaApp.Forms.HospitalDashboard" %>
<%@ Register Src="~/Forms/us/ucPatientVisitMedicalRecordSlid.ascx" TagPrefix="uc" TagName="ucPatientVisitMedicalRecordSlid" %>
<%@ Register Src="~/Forms/us/ucPatientVisitAttachmentSlid.ascx" TagPrefix="uc" TagName="ucPatientVisitAttachmentSlid" %>
<%@ Register Src="~/Forms/us/ucChangeVentilator.ascx" TagPrefix="uc" TagName="ucChangeVentilator" %>
<%@ Register Src="~/Forms/us/ucPatientVisitDiagnoseAdd.ascx" TagPrefix="uc" TagName="ucPatientVisitDiagnoseAdd" %>
<%@ Register Src="~/Forms/us/ucPatientVisitCareAdd.ascx" TagPrefix="uc" TagName="ucPatientVisitCareAdd" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>لوحة المستشفى</h3>
    <div id="dashboard"></div>
    <uc:ucPatientVisitMedicalRecordSlid ID="ucPatientVisitMedicalRecordSlid" runat="server" />
    <uc:ucPatientVisitAttachmentSlid ID="ucPatientVisitAttachmentSlid" runat="server" />
    <uc:ucChangeVentilator ID="ucChangeVentilator" runat="server" />
    <uc:ucPatientVisitDiagnoseAdd ID="ucPatientVisitDiagnoseAdd" runat="server" />
    <uc:ucPatientVisitCareAdd ID="ucPatientVisitCareAdd" runat="server" />
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <script src="js/jsHospitalDashboard.js"></script>
</asp:Content>
