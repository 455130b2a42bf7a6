<%@ Page Title="حالات الأجهزة" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="HospitalEquipmentStateManagement.aspx.cs" Inherits="Re3ayaApp.Forms.HospitalEquipmentStateManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>حالات الأجهزة</h3>
    <div id="grid"></div>
    <div id="popup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/HospitalEquipmentStateManagement") %>
</asp:Content>
