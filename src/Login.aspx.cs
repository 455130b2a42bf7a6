/*
 * Handles sign-in and the redirect that follows it by role. A user who is already signed in and
 * opens the page is sent to their role's landing page at once. LogIn checks the password through
 * the OWIN sign-in manager, records the browser device token, then redirects by ReturnUrl or by
 * role, or shows a failure message. Both paths read the role with sp_GetUserRoleName and map it to
 * pages in the same way.
 */
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using Re3ayaApp.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;

namespace Re3ayaApp
{
    public partial class Login : Page
    {
        /// <summary>
        /// Runs only on the first GET, so a signed-in user's postback, such as pressing the login
        /// button again, reaches LogIn instead.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (User.Identity.IsAuthenticated)
                {
                    var _currentUserId = HttpContext.Current.User.Identity.GetUserId();


                    using (var entity = new Re3ayaDB())
                    {

                        // Only the last row the procedure returns is used, so a user with several
                        // roles is routed by that one. An empty or null role leaves the user on
                        // the login page.
                        var UserRole = entity.sp_GetUserRoleName(_currentUserId).LastOrDefault();
                        if (!string.IsNullOrEmpty(UserRole))
                        {
                            // Doctors and managers share a landing page: both ICU roles go to
                            // ICUPatientManagement and both ER roles to PatientManagement.
                            if (UserRole == "ICU Doctor")
                            {
                                Response.Redirect("~/Forms/ICUPatientManagement");
                            }
                            else if (UserRole == "ICU Manager")
                            {
                                Response.Redirect("~/Forms/ICUPatientManagement");
                            }
                            else if (UserRole == "ER Doctor")
                            {
                                Response.Redirect("~/Forms/PatientManagement");
                            }
                            else if (UserRole == "ER Manager")
                            {
                                Response.Redirect("~/Forms/PatientManagement");
                            }
                            else if (UserRole == "Hospital Reception")
                            {
                                Response.Redirect("~/Forms/ReceptionPatientManagement");
                            }
                            else if (UserRole == "Hospital Manager")
                            {
                                // The user rows are loaded into memory before filtering by id, and
                                // the last match gives the hospital for the dashboard query
                                // string.
                                var manager = entity.AspNetUsers.AsEnumerable().LastOrDefault(r => r.Id == _currentUserId);
                                // A Hospital Manager without a HospitalId, or a role not listed
                                // here, stays on the login page.
                                if (manager != null && manager.HospitalId != null)
                                {
                                    Response.Redirect(string.Format("~/Forms/HospitalDashboard?HospitalID={0}", manager.HospitalId.Value));
                                }
                            }
                            else if (UserRole == "Ministry Administrator")
                            {
                                Response.Redirect("~/Forms/Index");
                            }
                            else if (UserRole == "System Administrator")
                            {
                                Response.Redirect("~/Forms/Index");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the login button. It runs the sign-in, then ends in one of four ways: a
        /// redirect, a failure message, a two-factor prompt or the lockout page.
        /// </summary>
        protected async void LogIn(object sender, EventArgs e)
        {
            // IsValid reflects the page's validators, so with empty or invalid fields no sign-in
            // is attempted.
            if (IsValid)
            {
                var userMananger = Context.GetOwinContext().GetUserManager<ApplicationUserManager>();
                var signinMananger = Context.GetOwinContext().GetUserManager<ApplicationSignInManager>();

                // The cookie is not persistent, and failed attempts do not count toward lockout.
                var result = await signinMananger.PasswordSignInAsync(UserName.Text, Password.Text, false, false);
                switch (result)
                {
                    case SignInStatus.Success:

                        var currentUser = userMananger.FindByName(UserName.Text);
                        var _userid = currentUser.Id;

                        // The device token comes from a hidden field the page fills. With no
                        // token, no device row is written.
                        if (!string.IsNullOrEmpty(DeviceKey.Value))
                        {
                            var res = PostAspNetUserDevice(new Classes.RtcAspNetUserDevice()
                            {
                                DeviceType = (int)Classes.Enums.DeviceTypes.Browser,
                                TokenKey = DeviceKey.Value,
                                DeviceId = DeviceId.Value,
                                UserId = _userid
                            });
                        }

                        // Sign-in can succeed even for a user with no roles, so that case is
                        // caught here and shown as a message instead of a redirect.
                        if (currentUser.Roles.Count > 0)
                        {
                            // A ReturnUrl query value takes priority over any role-based landing
                            // page.
                            if (Request.QueryString["ReturnUrl"] != null)
                            {
                                IdentityHelper.RedirectToReturnUrl(Request.QueryString["ReturnUrl"], Response);
                            }
                            else
                            {
                                var _currentUserId = _userid;

                                using (var entity = new Re3ayaDB())
                                {

                                    // Same role-to-page mapping as Page_Load, applied to the user
                                    // who just signed in.
                                    var UserRole = entity.sp_GetUserRoleName(_currentUserId).LastOrDefault();
                                    if (!string.IsNullOrEmpty(UserRole))
                                    {
                                        if (UserRole == "ICU Doctor")
                                        {
                                            Response.Redirect("~/Forms/ICUPatientManagement");
                                        }
                                        else if (UserRole == "ICU Manager")
                                        {
                                            Response.Redirect("~/Forms/ICUPatientManagement");
                                        }
                                        else if (UserRole == "ER Doctor")
                                        {
                                            Response.Redirect("~/Forms/PatientManagement");
                                        }
                                        else if (UserRole == "ER Manager")
                                        {
                                            Response.Redirect("~/Forms/PatientManagement");
                                        }
                                        else if (UserRole == "Hospital Reception")
                                        {
                                            Response.Redirect("~/Forms/ReceptionPatientManagement");
                                        }
                                        else if (UserRole == "Hospital Manager")
                                        {
                                            var manager = entity.AspNetUsers.AsEnumerable().LastOrDefault(r => r.Id == _currentUserId);
                                            if (manager != null && manager.HospitalId != null)
                                            {
                                                Response.Redirect(string.Format("~/Forms/HospitalDashboard?HospitalID={0}", manager.HospitalId.Value));
                                            }
                                        }
                                        else if (UserRole == "Ministry Administrator")
                                        {
                                            Response.Redirect("~/Forms/Index");
                                        }
                                        else if (UserRole == "System Administrator")
                                        {
                                            Response.Redirect("~/Forms/Index");
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The cookie from the successful sign-in is already set at this point,
                            // but the user stays on the login page with the message shown.
                            FailureText.Text = "هذا المستخدم لم يتم اضافة صلاحيات له";
                            ErrorMessage.Visible = true;
                        }
                        break;
                    case SignInStatus.LockedOut:
                        // The path is root-relative, with no "~".
                        Response.Redirect("/Account/Lockout");
                        break;
                    case SignInStatus.RequiresVerification:
                        // The second argument, true, ends the response after the redirect.
                        // RememberMe is formatted as "False".
                        Response.Redirect(String.Format("~/Account/TwoFactorAuthenticationSignIn?ReturnUrl={0}&RememberMe={1}",
                                                        Request.QueryString["ReturnUrl"],
                                                        false),
                                          true);
                        break;
                    // Failure shows its own message. The default branch covers every other status
                    // not handled above.
                    case SignInStatus.Failure:
                        FailureText.Text = "إسم المستخدم غير مفعل إتصل بالدعم الفني";
                        ErrorMessage.Visible = true;
                        break;

                    default:
                        FailureText.Text = "Invalid login attempt";
                        ErrorMessage.Visible = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Closes every open session of this user, whatever the token, and then adds a row for the
        /// new token if the user has no open row for it. It returns the number of rows saved, or 0.
        /// </summary>
        public int PostAspNetUserDevice(Classes.RtcAspNetUserDevice device)
        {
            using (Re3ayaDB dbo = new Re3ayaDB())
            {
                // Unlike the Index page version, this one selects by user and not by token, so
                // signing in on one device closes the user's other sessions.
                var UserLoginForLogOut = dbo.AspNetUserDevices.Where(x => x.UserId == device.UserId).ToList();
                for (int i = 0; i < UserLoginForLogOut.Count; i++)
                {
                    if (UserLoginForLogOut[i].LogoutTime == null)
                    {
                        UserLoginForLogOut[i].LogoutTime = DateTime.Now;
                    }
                }
                // The count queries the database before SaveChanges, so it still sees the rows
                // marked above as open.
                var count = dbo.AspNetUserDevices.Count(r => r.TokenKey == device.TokenKey && r.UserId == device.UserId && r.LogoutTime == null);
                if (count == 0)
                {
                    AspNetUserDevice item = new AspNetUserDevice();
                    item.DeviceId = device.DeviceId;
                    item.DeviceType = device.DeviceType;
                    item.TokenKey = device.TokenKey;
                    item.LoginTime = DateTime.Now;
                    item.UserId = device.UserId;
                    dbo.AspNetUserDevices.Add(item);
                    return dbo.SaveChanges();
                }
                else
                {
                    // Returns 0 without calling SaveChanges.
                    return 0;
                }
            }
        }

    }
}
