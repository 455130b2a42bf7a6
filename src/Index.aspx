<%@ Page Language="C#" Async="true" AutoEventWireup="true" CodeBehind="Index.aspx.cs" Inherits="Re3ayaApp.Index" %>
<%@ Register Src="~/Forms/us/ucPatientVisitMedicalRecordSlid.ascx" TagPrefix="uc" TagName="ucPatientVisitMedicalRecordSlid" %>
<%@ Register Src="~/Forms/us/ucPatientVisitAttachmentSlid.ascx" TagPrefix="uc" TagName="ucPatientVisitAttachmentSlid" %>
<%@ Register Src="~/Forms/us/ucChangeVentilator.ascx" TagPrefix="uc" TagName="ucChangeVentilator" %>
<%@ Register Src="~/Forms/us/ucPatientVisitDiagnoseAdd.ascx" TagPrefix="uc" TagName="ucPatientVisitDiagnoseAdd" %>
<%@ Register Src="~/Forms/us/ucPatientVisitCareAdd.ascx" TagPrefix="uc" TagName="ucPatientVisitCareAdd" %>
<%@ Register Src="~/Forms/us/ucPatientVisitMedicalRecord.ascx" TagPrefix="uc" TagName="ucPatientVisitMedicalRecord" %>
<%@ Register Src="~/Forms/us/ucPatientVisitMedicalRecordAttachment.ascx" TagPrefix="uc" TagName="ucPatientVisitMedicalRecordAttachment" %>
<!DOCTYPE html>
<html lang="ar" dir="rtl">
<head runat="server">
    <meta charset="utf-8" />
    <meta name="viewport" content="width=device-width, initial-scale=1" />
    <title>رعاية</title>
    <asp:PlaceHolder runat="server">
        <%: Styles.Render("~/Content/DevExtremeBundle") %>
        <%: Scripts.Render("~/bundles/jquery") %>
        <%: Scripts.Render("~/Scripts/DevExtremeBundle") %>
        <%: Scripts.Render("~/bundles/custom") %>
    </asp:PlaceHolder>
    <style>
        body { margin: 0; font-family: Tahoma, Arial, sans-serif; }
        #header { display: flex; align-items: center; gap: 12px; padding: 6px 12px; border-bottom: 1px solid #ccc; background: #f5f5f5; }
        #header .grow { flex: 1; }
        #imProfile { width: 32px; height: 32px; border-radius: 50%; }
        #layout { display: flex; }
        #sideMenu { width: 220px; min-height: 90vh; border-left: 1px solid #ccc; padding: 6px; }
        #sideMenu ul { margin: 0; padding: 0; }
        #sideMenu i.fas { display: none; }
        #content { flex: 1; padding: 10px; min-width: 0; }
        .hide { display: none; }
        #notifications { position: relative; }
        #notificationPanel { position: absolute; left: 0; top: 28px; width: 340px; background: #fff; border: 1px solid #ccc; padding: 6px; z-index: 1000; }
        #notificationList { list-style: none; margin: 0; padding: 0; max-height: 400px; overflow: auto; }
        #notificationList li { border-bottom: 1px solid #eee; padding: 4px 0; }
        #notificationList li.unread { font-weight: bold; }
        #lblCount { color: #fff; background: #c00; border-radius: 8px; padding: 0 5px; }
        #lblCount:empty { display: none; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="HideUserID" runat="server" ClientIDMode="Static" />
        <asp:HiddenField ID="HideDoctorID" runat="server" ClientIDMode="Static" />
        <asp:HiddenField ID="HideHospitalID" runat="server" ClientIDMode="Static" />
        <asp:HiddenField ID="HideUserName" runat="server" ClientIDMode="Static" />
        <asp:HiddenField ID="DeviceId" runat="server" ClientIDMode="Static" />
        <asp:HiddenField ID="DeviceKey" runat="server" ClientIDMode="Static" />
        <asp:HiddenField ID="DeviceType" runat="server" ClientIDMode="Static" />

        <div id="header">
            <span id="lblUserHospitalTitle" runat="server"></span>
            <asp:Literal ID="hospitalLogo" runat="server"></asp:Literal>
            <span class="grow"></span>
            <span id="notifications">
                <a href="#" id="notificationToggle">الإشعارات <asp:Label ID="lblCount" runat="server" ClientIDMode="Static"></asp:Label></a>
                <div id="notificationPanel" class="hide">
                    <div>
                        <a href="#" id="notificationReadAll">قراءة الكل</a> |
                        <a href="#" id="notificationHideAll">إخفاء الكل</a> |
                        <a href="#" id="notificationShowAll">عرض الكل</a>
                    </div>
                    <ul id="notificationList"></ul>
                    <div>
                        <a href="#" id="notificationPrev">السابق</a>
                        <a href="#" id="notificationNext">التالي</a>
                    </div>
                </div>
            </span>
            <span id="personalmenu" runat="server" visible="false">
                <img id="imProfile" runat="server" alt="" />
                <b id="headerUserName"></b>
                <a href="/Forms/ChangePassword">تغيير كلمة المرور</a>
                <asp:LinkButton ID="LinkButton1" runat="server" OnClick="LinkButton1_Click" CausesValidation="false">تسجيل الخروج</asp:LinkButton>
            </span>
        </div>

        <div>
            <asp:Label ID="lblOriginalEmployee" runat="server"></asp:Label>
            <asp:Label ID="lblimpersonatedEmployee" runat="server"></asp:Label>
            <asp:LinkButton ID="lnkreturntoUser" runat="server" OnClick="lnkreturntoUser_ClickAsync" CausesValidation="false">العودة إلى المستخدم الأصلي</asp:LinkButton>
        </div>

        <div id="layout">
            <div id="sideMenu"></div>
            <div id="content">
                <uc:ucPatientVisitMedicalRecordSlid ID="ucPatientVisitMedicalRecordSlid" runat="server" />
                <uc:ucPatientVisitAttachmentSlid ID="ucPatientVisitAttachmentSlid" runat="server" />
                <uc:ucChangeVentilator ID="ucChangeVentilator" runat="server" />
                <uc:ucPatientVisitDiagnoseAdd ID="ucPatientVisitDiagnoseAdd" runat="server" />
                <uc:ucPatientVisitCareAdd ID="ucPatientVisitCareAdd" runat="server" />
                <uc:ucPatientVisitMedicalRecord ID="ucPatientVisitMedicalRecord" runat="server" />
                <uc:ucPatientVisitMedicalRecordAttachment ID="ucPatientVisitMedicalRecordAttachment" runat="server" />
            </div>
        </div>
    </form>
</body>
</html>
