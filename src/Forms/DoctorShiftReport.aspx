<%@ Page Title="تقرير الورديات" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="DoctorShiftReport.aspx.cs" Inherits="Re3ayaApp.Forms.DoctorShiftReport" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>تقرير الورديات</h3>
    <h4>وردياتي القادمة</h4>
    <div id="grid"></div>
    <h4>ورديات الشهر</h4>
    <div id="monthDate"></div>
    <div id="monthGrid"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <script src="js/jsDoctorShiftReport.js"></script>
</asp:Content>
