/*
 * Signs in through the login page and checks the results: the text shown for a wrong password, the
 * start page for a role, refusal of pages the role does not own, changing the password, verifying
 * a phone number by a texted code, the menu and header data, and signing out. Each test builds its
 * own Browser session, and most create a fresh user through the admin session so the checks do not
 * depend on one another.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Re3ayaApp.Tests
{
    /// <summary>Sign-in, the page check of the master page and the change of password.</summary>
    public class SignInTests
    {
        [Fact]
        public void WrongPasswordShowsTheFailureText()
        {
            var page = new Browser().SignIn(Browser.AdminName, "not the password");
            // A failed sign-in stays on the login page instead of redirecting.
            Assert.Equal("/Login", page.Path);
            Assert.Contains("إسم المستخدم غير مفعل إتصل بالدعم الفني", page.Html);
        }

        [Fact]
        public void UserLandsOnTheRolesStartPageAndIsSentToLoginFromAPageNotTheirs()
        {
            var admin = Browser.Admin();
            var hospital = DataLayerTests.NewHospital(admin, Browser.Unique("Reception hospital "));
            var user = admin.NewUser("Hospital Reception", hospital);

            // With redirects not followed, the test sees the 302 status itself, and Path gives the
            // place the redirect points to.
            var b = new Browser(followRedirects: false);
            // Users made by NewUser sign in with their user name followed by @Pw1, as all these
            // tests rely on.
            var signedIn = b.SignIn(user, user + "@Pw1");
            Assert.Equal(HttpStatusCode.Found, signedIn.Status);
            Assert.EndsWith("/Forms/ReceptionPatientManagement", signedIn.Path);
            Assert.Equal(HttpStatusCode.OK, b.Get("/Forms/ReceptionPatientManagement").Status);
            var refused = b.Get("/Forms/UserManagement");
            Assert.Equal(HttpStatusCode.Found, refused.Status);
            Assert.EndsWith("/Login", refused.Path);
            // PatientManagement is the tail of the allowed ReceptionPatientManagement, so this
            // refusal shows the page check matches the whole page name, not a part of it.
            Assert.EndsWith("/Login", b.Get("/Forms/PatientManagement").Path); // a part of ReceptionPatientManagement's name
        }

        [Fact]
        public void ChangedPasswordIsTheOneThatSignsIn()
        {
            var user = Browser.Admin().NewUser("System Administrator");
            var b = Browser.As(user);
            var form = b.Get("/Forms/ChangePassword");
            var done = b.Submit(form, "btnChangePassword", new Dictionary<string, string>
            {
                ["CurrentPassword"] = user + "@Pw1", ["NewPassword"] = "New@" + user, ["ConfirmNewPassword"] = "New@" + user
            });
            Assert.Contains("تم تغيير كلمة المرور بنجاح", done.Html);

            // After the change the old password fails and stays on /Login, while the new one
            // reaches the index page.
            Assert.Equal("/Login", new Browser().SignIn(user, user + "@Pw1").Path);
            Assert.Equal("/Forms/Index", new Browser().SignIn(user, "New@" + user).Path);
        }

        [Fact]
        public void PhoneNumberIsStoredWithTheCodeSentBySmsAndNotWithAnother()
        {
            var b = Browser.As(Browser.Admin().NewUser("ER Doctor"));
            // Eight random digits after 010 make an 11-digit number that differs between runs, so
            // the Single lookup below finds only this test's message.
            var number = "010" + new System.Random().Next(10000000, 99999999);
            var verify = b.Submit(b.Get("/Account/AddPhoneNumber"), "btnPhoneNumber", new Dictionary<string, string> { ["PhoneNumber"] = number });
            Assert.Equal("/Account/VerifyPhoneNumber?PhoneNumber=" + number, verify.Path);
            // Takes the one message sent to this number and uses the first run of six digits in
            // its text as the code.
            var code = Regex.Match((string)Browser.Sent().Single(m => (string)m["Number"] == number)["Text"], "[0-9]{6}").Value;

            // The wrong code is 000000 unless the real code happens to be 000000, in which case
            // 111111 is used, so it never matches.
            var wrong = b.Submit(verify, "btnCode", new Dictionary<string, string> { ["Code"] = code == "000000" ? "111111" : "000000" });
            Assert.Contains("الرمز غير صحيح", wrong.Html);
            // Submitting from the page that showed the failure checks that a wrong attempt does
            // not block the right code.
            var right = b.Submit(wrong, "btnCode", new Dictionary<string, string> { ["Code"] = code });
            Assert.Contains("تم حفظ رقم الهاتف", right.Html);
            Assert.DoesNotContain("الرمز غير صحيح", right.Html);
        }

        [Fact]
        public void MenuAndHeaderShowTheUsersPagesAndName()
        {
            var b = Browser.Admin();
            var menu = (string)b.GetJson("/api/LoadMenu");
            Assert.Contains("/Forms/HospitalManagement", menu);
            // Equal counts of opening and closing anchors show that every menu link the server
            // builds is closed.
            Assert.Equal(Regex.Matches(menu, "<a ").Count, Regex.Matches(menu, "</a>").Count);
            Assert.Equal("مدير النظام", (string)b.GetJson("/api/MenuData/GetMenuHeaderData")["UserFullName"]);

            // A hospital name holding markup checks that the page shows it HTML-encoded rather
            // than as raw tags.
            var hospital = Browser.Unique("A<b>B ");
            var html = Browser.As(b.NewUser("System Administrator", DataLayerTests.NewHospital(b, hospital))).Get("/Index").Html;
            Assert.Contains(WebUtility.HtmlEncode(hospital), html);
            Assert.DoesNotContain(hospital, html);
        }

        [Fact]
        public void SignOutFromTheMasterPageEndsTheSession()
        {
            var b = new Browser(followRedirects: false);
            b.SignIn(Browser.AdminName, Browser.AdminPassword);
            var page = b.Get("/Forms/Index");
            // The logout control is found by the end of its generated name, so the test does not
            // depend on the naming container's prefix.
            var logout = Regex.Match(page.Html, "name=\"([^\"]*ibLogOutButton)\"").Groups[1].Value;
            // An image button posts its click as name.x and name.y coordinates, so both are sent
            // to trigger the logout.
            Assert.EndsWith("/Login.aspx", b.Submit(page, logout + ".x", new Dictionary<string, string> { [logout + ".y"] = "1" }).Path);
            // Once signed out, the index page sends the same client back to /Login.
            Assert.EndsWith("/Login", b.Get("/Forms/Index").Path);
        }
    }
}
