<%@ Page Title="غرف المستشفى" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="HospitalRoomManagement.aspx.cs" Inherits="Re3ayaApp.Forms.HospitalRoomManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>غرف المستشفى</h3>
    <div id="grid"></div>
    <div id="popup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/HospitalRoomManagement") %>
</asp:Content>
