<%@ Page Title="حالات المريض" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="PatientStateManagement.aspx.cs" Inherits="Re3ayaApp.Forms.PatientStateManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>حالات المريض</h3>
    <div id="grid"></div>
    <div id="popup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/PatientStateManagement") %>
</asp:Content>
