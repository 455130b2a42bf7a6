<%@ Page Title="تأكيد الحساب" Language="C#" MasterPageFile="~/Account/Account.Master" AutoEventWireup="true" CodeBehind="Confirm.aspx.cs" Inherits="Re3ayaApp.Account.Confirm" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>تأكيد الحساب</h3>
    <asp:PlaceHolder ID="successPanel" runat="server" Visible="false">
        <p>تم تأكيد الحساب. <asp:HyperLink ID="login" runat="server" NavigateUrl="~/Login">تسجيل الدخول</asp:HyperLink></p>
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="errorPanel" runat="server" Visible="false">
        <p style="color: #c00">تعذر تأكيد الحساب.</p>
    </asp:PlaceHolder>
</asp:Content>
