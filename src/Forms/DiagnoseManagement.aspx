<%@ Page Title="التشخيصات" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="DiagnoseManagement.aspx.cs" Inherits="Re3ayaApp.Forms.DiagnoseManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>التشخيصات</h3>
    <div id="toolbar"></div>
    <div id="tree"></div>
    <div id="popup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/DiagnoseManagement") %>
</asp:Content>
