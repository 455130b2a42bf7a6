<%@ Page Title="تقرير الحضور" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="DoctorAttendanceReport.aspx.cs" Inherits="Re3ayaApp.Forms.DoctorAttendanceReport" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>تقرير الحضور</h3>
    <div>الحالة: <b id="attendanceState"></b></div>
    <div id="grid"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <script src="js/jsDoctorAttendanceReport.js"></script>
</asp:Content>
