<%@ Page Title="إضافة رقم الهاتف" Language="C#" MasterPageFile="~/Account/Account.Master" AutoEventWireup="true" CodeBehind="AddPhoneNumber.aspx.cs" Inherits="Re3ayaApp.Account.AddPhoneNumber" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>إضافة رقم الهاتف</h3>
    <p style="color: #c00"><asp:Literal ID="ErrorMessage" runat="server"></asp:Literal></p>
    <div>
        <asp:Label runat="server" AssociatedControlID="PhoneNumber">رقم الهاتف</asp:Label>
        <asp:TextBox ID="PhoneNumber" runat="server"></asp:TextBox>
        <asp:RequiredFieldValidator runat="server" ControlToValidate="PhoneNumber" Display="Dynamic" ForeColor="#cc0000" ErrorMessage="أدخل رقم الهاتف" />
    </div>
    <asp:Button ID="btnPhoneNumber" runat="server" OnClick="PhoneNumber_Click" Text="إرسال الرمز" />
</asp:Content>
