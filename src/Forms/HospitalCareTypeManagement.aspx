<%@ Page Title="أنواع الرعاية" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="HospitalCareTypeManagement.aspx.cs" Inherits="Re3ayaApp.Forms.HospitalCareTypeManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>أنواع الرعاية</h3>
    <div id="grid"></div>
    <div id="popup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/HospitalCareTypeManagement") %>
</asp:Content>
