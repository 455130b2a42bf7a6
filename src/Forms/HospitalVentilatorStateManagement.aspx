<%@ Page Title="سجل حالات أجهزة التنفس" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="HospitalVentilatorStateManagement.aspx.cs" Inherits="Re3ayaApp.Forms.HospitalVentilatorStateManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>سجل حالات أجهزة التنفس</h3>
    <div id="grid"></div>
    <div id="popup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/HospitalVentilatorStateManagement") %>
</asp:Content>
