<%@ Page Title="خزانات الأكسجين" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="HospitalOxygenTankManagement.aspx.cs" Inherits="Re3ayaApp.Forms.HospitalOxygenTankManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>خزانات الأكسجين</h3>
    <div id="grid"></div>
    <div id="popup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/jsHospitalOxygenTankManagement") %>
</asp:Content>
