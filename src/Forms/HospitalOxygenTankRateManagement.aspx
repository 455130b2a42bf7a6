<%@ Page Title="قراءات خزانات الأكسجين" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="HospitalOxygenTankRateManagement.aspx.cs" Inherits="Re3ayaApp.Forms.HospitalOxygenTankRateManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>قراءات خزانات الأكسجين</h3>
    <div id="grid"></div>
    <div id="popup"></div>
    <div id="ratesPopup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/jsHospitalOxygenTankRateManagement") %>
</asp:Content>
