<%@ Page Title="إدارة المستشفيات" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="HospitalManagement.aspx.cs" Inherits="Re3ayaApp.Forms.HospitalManagement" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>إدارة المستشفيات</h3>
    <div id="grid"></div>
    <div id="popup"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <%: Scripts.Render("~/App/Js/HospitalManagement") %>
</asp:Content>
