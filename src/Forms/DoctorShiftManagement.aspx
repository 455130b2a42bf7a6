<%@ Page Title="جدول ورديات الأطباء" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="DoctorShiftManagement.aspx.cs" Inherits="Re3ayaApp.Forms.DoctorShiftManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>جدول ورديات الأطباء</h3>
    <div id="filters"></div>
    <div id="grid"></div>
    <h4>ورديات الشهر</h4>
    <div id="monthGrid"></div>
    <div id="popup"></div>
    <div id="confirmPopup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <script src="js/jsDoctorShiftManagement.js"></script>
</asp:Content>
