<%@ Page Title="تأكيد رقم الهاتف" Language="C#" MasterPageFile="~/Account/Account.Master" AutoEventWireup="true" CodeBehind="VerifyPhoneNumber.aspx.cs" Inherits="Re3ayaApp.Account.VerifyPhoneNumber" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>تأكيد رقم الهاتف</h3>
    <p style="color: #c00"><asp:Literal ID="ErrorMessage" runat="server" EnableViewState="false"></asp:Literal></p>
    <p style="color: #080"><asp:Literal ID="SuccessMessage" runat="server" EnableViewState="false"></asp:Literal></p>
    <p>رقم الهاتف: <asp:Literal ID="PhoneNumber" runat="server" Mode="Encode"></asp:Literal></p>
    <div>
        <asp:Label runat="server" AssociatedControlID="Code">الرمز</asp:Label>
        <asp:TextBox ID="Code" runat="server"></asp:TextBox>
        <asp:RequiredFieldValidator runat="server" ControlToValidate="Code" Display="Dynamic" ForeColor="#cc0000" ErrorMessage="أدخل الرمز" />
    </div>
    <asp:Button ID="btnCode" runat="server" OnClick="Code_Click" Text="تأكيد" />
</asp:Content>
