<%@ Page Title="تغيير كلمة المرور" Language="C#" MasterPageFile="~/Forms/SiteMaster.master" AutoEventWireup="true" CodeBehind="ChangePassword.aspx.cs" Inherits="Re3ayaApp.Forms.ChangePassword" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server"></asp:ScriptManager>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <h3>تغيير كلمة المرور</h3>
            <asp:PlaceHolder ID="successMessage" runat="server" Visible="false">
                <p style="color: green">تم تغيير كلمة المرور بنجاح.</p>
            </asp:PlaceHolder>
            <asp:ValidationSummary runat="server" ForeColor="#cc0000" />
            <table>
                <tr>
                    <td><asp:Label ID="CurrentPasswordLabel" runat="server" AssociatedControlID="CurrentPassword">كلمة المرور الحالية</asp:Label></td>
                    <td>
                        <asp:TextBox ID="CurrentPassword" runat="server" TextMode="Password"></asp:TextBox>
                        <asp:RequiredFieldValidator runat="server" ControlToValidate="CurrentPassword" Display="Dynamic" ForeColor="#cc0000" Text="*" ErrorMessage="أدخل كلمة المرور الحالية" />
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="NewPasswordLabel" runat="server" AssociatedControlID="NewPassword">كلمة المرور الجديدة</asp:Label></td>
                    <td>
                        <asp:TextBox ID="NewPassword" runat="server" TextMode="Password"></asp:TextBox>
                        <asp:RequiredFieldValidator runat="server" ControlToValidate="NewPassword" Display="Dynamic" ForeColor="#cc0000" Text="*" ErrorMessage="أدخل كلمة المرور الجديدة" />
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="ConfirmNewPasswordLabel" runat="server" AssociatedControlID="ConfirmNewPassword">تأكيد كلمة المرور الجديدة</asp:Label></td>
                    <td>
                        <asp:TextBox ID="ConfirmNewPassword" runat="server" TextMode="Password"></asp:TextBox>
                        <asp:RequiredFieldValidator runat="server" ControlToValidate="ConfirmNewPassword" Display="Dynamic" ForeColor="#cc0000" Text="*" ErrorMessage="أدخل تأكيد كلمة المرور" />
                        <asp:CompareValidator runat="server" ControlToCompare="NewPassword" ControlToValidate="ConfirmNewPassword" Display="Dynamic" ForeColor="#cc0000" Text="*" ErrorMessage="كلمة المرور الجديدة وتأكيدها غير متطابقين" />
                    </td>
                </tr>
            </table>
            <asp:Button ID="btnChangePassword" runat="server" Text="تغيير كلمة المرور" OnClick="ChangePassword_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
