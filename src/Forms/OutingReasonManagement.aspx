<%@ Page Title="أسباب الخروج" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="OutingReasonManagement.aspx.cs" Inherits="Re3ayaApp.Forms.OutingReasonManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>أسباب الخروج</h3>
    <div id="grid"></div>
    <div id="popup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/OutingReasonManagement") %>
</asp:Content>
