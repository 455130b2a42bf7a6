<%@ Page Title="تقرير إدارة المرضى" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="PatientAdministrationReport.aspx.cs" Inherits="Re3ayaApp.Forms.PatientAdministrationReport" %>
<%@ Register Src="~/Forms/us/ucPatientVisitMedicalRecordSlid.ascx" TagPrefix="uc" TagName="ucPatientVisitMedicalRecordSlid" %>
<%@ Register Src="~/Forms/us/ucPatientVisitAttachmentSlid.ascx" TagPrefix="uc" TagName="ucPatientVisitAttachmentSlid" %>
<%@ Register Src="~/Forms/us/ucChangeVentilator.ascx" TagPrefix="uc" TagName="ucChangeVentilator" %>
<%@ Register Src="~/Forms/us/ucPatientVisitDiagnoseAdd.ascx" TagPrefix="uc" TagName="ucPatientVisitDiagnoseAdd" %>
<%@ Register Src="~/Forms/us/ucPatientVisitCareAdd.ascx" TagPrefix="uc" TagName="ucPatientVisitCareAdd" %>
<%@ Register Src="~/Forms/us/ucPatientVisitMedicalRecord.ascx" TagPrefix="uc" TagName="ucPatientVisitMedicalRecord" %>
<%@ Register Src="~/Forms/us/ucPatientVisitMedicalRecordAttachment.ascx" TagPrefix="uc" TagName="ucPatientVisitMedicalRecordAttachment" %>
<%@ Register Src="~/Forms/us/ucPatientVisitResidenceAdd.ascx" TagPrefix="uc" TagName="ucPatientVisitResidenceAdd" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>تقرير إدارة المرضى</h3>
    <div id="gridReport"></div>
    <uc:ucPatientVisitMedicalRecordSlid ID="ucPatientVisitMedicalRecordSlid" runat="server" />
    <uc:ucPatientVisitAttachmentSlid ID="ucPatientVisitAttachmentSlid" runat="server" />
    <uc:ucChangeVentilator ID="ucChangeVentilator" runat="server" />
    <uc:ucPatientVisitDiagnoseAdd ID="ucPatientVisitDiagnoseAdd" runat="server" />
    <uc:ucPatientVisitCareAdd ID="ucPatientVisitCareAdd" runat="server" />
    <uc:ucPatientVisitMedicalRecord ID="ucPatientVisitMedicalRecord" runat="server" />
    <uc:ucPatientVisitMedicalRecordAttachment ID="ucPatientVisitMedicalRecordAttachment" runat="server" />
    <uc:ucPatientVisitResidenceAdd ID="ucPatientVisitResidenceAdd" runat="server" />
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/PatientAdministrationReport") %>
</asp:Content>
