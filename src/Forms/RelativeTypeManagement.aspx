<%@ Page Title="درجات القرابة" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="RelativeTypeManagement.aspx.cs" Inherits="Re3ayaApp.Forms.RelativeTypeManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>درجات القرابة</h3>
    <div id="grid"></div>
    <div id="popup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/RelativeTypeManagement") %>
</asp:Content>
