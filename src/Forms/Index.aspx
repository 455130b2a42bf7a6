<%@ Page Title="الرئيسية" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="Index.aspx.cs" Inherits="Re3ayaApp.Forms.Index" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <div id="dashboard"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <script src="js/jsHospitalDashboard.js"></script>
</asp:Content>
