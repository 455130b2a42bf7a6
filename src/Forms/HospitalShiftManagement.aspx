<%@ Page Title="ورديات المستشفى" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="HospitalShiftManagement.aspx.cs" Inherits="Re3ayaApp.Forms.HospitalShiftManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>ورديات المستشفى</h3>
    <div id="grid"></div>
    <div id="popup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <script src="js/jsHospitalShiftManagement.js"></script>
</asp:Content>
