<%@ Page Title="سجل النشاط" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="DoctorActivityLog.aspx.cs" Inherits="Re3ayaApp.Forms.DoctorActivityLog" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>سجل النشاط</h3>
    <asp:HiddenField ID="HideCurrentUserID" runat="server" ClientIDMode="Static" />
    <div><b id="userFullName"></b> <span id="jobTitle"></span> &nbsp; النقاط: <b id="pointCount"></b></div>
    <div id="grid"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <script src="js/jsDoctorActivityLog.js"></script>
</asp:Content>
