<%@ Page Title="اختبار" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="Test.aspx.cs" Inherits="Re3ayaApp.Forms.Test" %>
<%@ Register Src="~/Forms/us/ucPatientVisitResidenceAdd.ascx" TagPrefix="uc" TagName="ucPatientVisitResidenceAdd" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>اختبار</h3>
    <div id="testVisit"></div>
    <div id="testOpen" style="margin-top:8px"></div>
    <uc:ucPatientVisitResidenceAdd ID="ucPatientVisitResidenceAdd" runat="server" />
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <script>$(function () { $("#testVisit").dxNumberBox({ placeholder: "رقم الزيارة" }); $("#testOpen").dxButton({ text: "حجز سرير", onClick: function () { ucPatientVisitResidenceAdd.show($("#testVisit").dxNumberBox("option", "value")); } }); });</script>
</asp:Content>
