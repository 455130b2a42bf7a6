<%@ Page Title="حالات الأسرة" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="HospitalBedStateManagement.aspx.cs" Inherits="Re3ayaApp.Forms.HospitalBedStateManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>حالات الأسرة</h3>
    <div id="grid"></div>
    <div id="popup"></div>
    <div id="historyPopup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/HospitalBedStateManagement") %>
</asp:Content>
