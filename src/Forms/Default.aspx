<%@ Page Title="" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="Re3ayaApp.Forms.Default" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
</asp:Content>
