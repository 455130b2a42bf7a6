<%@ Page Language="C#" Async="true" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="Re3ayaApp.Login" %>
<!DOCTYPE html>
<html lang="ar" dir="rtl">
<head>
    <meta charset="utf-8" />
    <meta name="viewport" content="width=device-width, initial-scale=1" />
    <title>تسجيل الدخول - رعاية</title>
    <link id="style_components" runat="server" rel="stylesheet" href="/assets/global/css/components-md-rtl.min.css" />
    <style>
        body { font-family: Tahoma, Arial, sans-serif; }
        .login { width: 320px; margin: 80px auto; padding: 20px; border: 1px solid #ccc; }
        .login div { margin-bottom: 10px; }
        .login input[type=text], .login input[type=password] { width: 100%; box-sizing: border-box; }
        .error { color: #c00; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="DeviceId" runat="server" ClientIDMode="Static" />
        <asp:HiddenField ID="DeviceKey" runat="server" ClientIDMode="Static" />
        <asp:HiddenField ID="DeviceType" runat="server" ClientIDMode="Static" />
        <div class="login">
            <h3>تسجيل الدخول</h3>
            <asp:PlaceHolder ID="ErrorMessage" runat="server" Visible="false">
                <div class="error"><asp:Literal ID="FailureText" runat="server"></asp:Literal></div>
            </asp:PlaceHolder>
            <div>
                <label for="UserName">اسم المستخدم</label>
                <asp:TextBox ID="UserName" runat="server" ClientIDMode="Static" autocomplete="username"></asp:TextBox>
                <asp:RequiredFieldValidator runat="server" ControlToValidate="UserName" CssClass="error" Display="Dynamic" ErrorMessage="أدخل اسم المستخدم" />
            </div>
            <div>
                <label for="Password">كلمة المرور</label>
                <asp:TextBox ID="Password" runat="server" ClientIDMode="Static" TextMode="Password" autocomplete="current-password"></asp:TextBox>
                <asp:RequiredFieldValidator runat="server" ControlToValidate="Password" CssClass="error" Display="Dynamic" ErrorMessage="أدخل كلمة المرور" />
            </div>
            <asp:Button ID="btnLogin" runat="server" Text="دخول" OnClick="LogIn" />
        </div>
    </form>
</body>
</html>
