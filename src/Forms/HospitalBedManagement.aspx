<%@ Page Title="أسرة المستشفى" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="HospitalBedManagement.aspx.cs" Inherits="Re3ayaApp.Forms.HospitalBedManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>أسرة المستشفى</h3>
    <div id="grid"></div>
    <div id="popup"></div>
    <div id="statePopup"></div>
    <div id="historyPopup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/HospitalBedManagement") %>
</asp:Content>
