<%@ Page Title="تقرير النقاط" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="DoctorPointReport.aspx.cs" Inherits="Re3ayaApp.Forms.DoctorPointReport" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>تقرير النقاط</h3>
    <div>النقاط: <b id="pointCount"></b> &nbsp; الأنشطة: <b id="activityCount"></b></div>
    <div id="grid"></div>
    <h4>أطباء آخرون</h4>
    <div id="doctorGrid"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <script src="js/jsDoctorPointReport.js"></script>
</asp:Content>
