<%@ Page Title="الإشعارات" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="NotificationPage.aspx.cs" Inherits="Re3ayaApp.Forms.NotificationPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h3>الإشعارات</h3>
    <div id="btnReadAll" style="display:inline-block"></div> <div id="btnHideAll" style="display:inline-block"></div>
    <div id="notificationDays" style="margin-top:8px"></div>
    <div id="gridNotifications" style="margin-top:8px"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Footer" runat="server">
    <script src="js/jsNotificationPage.js"></script>
</asp:Content>
