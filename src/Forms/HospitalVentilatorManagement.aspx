<%@ Page Title="أجهزة التنفس الصناعي" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="HospitalVentilatorManagement.aspx.cs" Inherits="Re3ayaApp.Forms.HospitalVentilatorManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>أجهزة التنفس الصناعي</h3>
    <div id="grid"></div>
    <div id="popup"></div>
    <div id="statePopup"></div>
    <div id="historyPopup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/HospitalVentilatorManagement") %>
</asp:Content>
