<%@ Page Title="إدارة المستخدمين" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="UserManagement.aspx.cs" Inherits="Re3ayaApp.Forms.UserManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>إدارة المستخدمين</h3>
    <div id="grid"></div>
    <div id="popup"></div>
    <div id="popup2"></div>
    <div id="rolePopup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/UserManagement") %>
</asp:Content>
