/*
 * Runs a page that only signed-in users may open, and only when the requested page is on their
 * allowed list. Page_Load checks the authenticated user and the allowed-page lookup in
 * IsAllowPage, and sends the user to Login if either check fails or anything throws. On the first
 * request it shows the personal menu, renders the hospital logo block and fills hidden fields with
 * the user's ids. The click handlers sign the user out, or end an impersonation by logging an
 * AspNetLogin row and signing the original user back in. LoginFunction signs in with a password,
 * records the browser device through PostAspNetUserDevice and redirects by role.
 */
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using Re3ayaApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Re3ayaApp
{
    public partial class Index : System.Web.UI.Page
    {
        /// <summary>
        /// Both checks run on every request, postbacks included, so a user who loses access is sent
        /// away even mid-session. Only the display setup under !IsPostBack is limited to the first
        /// request.
        /// </summary>
        protected async void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The full request URL is kept because IsAllowPage needs both its host, for the
                // local check, and its path, for the page name.
                var page = HttpContext.Current.Request.Url;
                if (HttpContext.Current.User.Identity.IsAuthenticated)
                {
                    var _currentUserId = HttpContext.Current.User.Identity.GetUserId();
                    // The user id comes from the authentication cookie's claims and is passed to
                    // the allowed-pages stored procedure.
                    if (IsAllowPage(_currentUserId, page) == true)
                    {
                        // Hidden fields and control visibility set here are kept on postbacks by
                        // view state and form posting, so there is no need to reload them.
                        if (!IsPostBack)
                        {
                            personalmenu.Visible = true;

                            lnkreturntoUser.Visible = false;
                            // ShowLogoHospital and GetEmployeeID each open their own database
                            // context and look up the same user separately.
                            ShowLogoHospital(_currentUserId);
                            GetEmployeeID(_currentUserId);

                        }
                    }
                    else
                        Response.Redirect("~/Login");
                }
                else
                    Response.Redirect("~/Login");
            }
            catch (Exception ex)
            {
                // Any failure lands here, including a missing user row in ShowLogoHospital or a
                // database error in IsAllowPage, and it ends with a redirect to Login.
                Response.Redirect("~/Login");
            }
        }

        /// <summary>
        /// Builds the hospital header as raw HTML in a Literal because the markup is repeated for
        /// several screen sizes. It throws when userId matches no user, and the caller turns that
        /// into a Login redirect.
        /// </summary>
        public void ShowLogoHospital(string userId)
        {
            using (var entity = new Re3ayaDB())
            {
                var user = entity.AspNetUsers.First(r => r.Id == userId);
                if (user.HospitalId.HasValue)
                {
                    // Reading user.Hospital relies on the navigation property loading while the
                    // context is still open inside this using block.
                    lblUserHospitalTitle.InnerText = user.Hospital.HospitalName;

                    var sb = new StringBuilder();
                    // The three column blocks below carry the same logo and name, each shown only
                    // at its Bootstrap breakpoint: lg/md, xs and sm.
                    sb.Append(@"<div style=""padding-bottom: 13px;"" class=""visible-lg visible-md"">");
                    sb.Append(@"<div class=""row"">");
                    sb.Append(@"<div class=""col-lg-4  col-md-4 col-sm-4 col-xs-12 visible-lg visible-md pull-right"">");
                    // A stored logo path such as "~/Images/h.png" becomes "../Images/h.png", since
                    // "~" means nothing in a plain HTML src. An empty or null path gives an empty
                    // src. The value is attribute-encoded before it is concatenated.
                    sb.Append(@"<img runat=""server"" style=""height:55px;"" class=""pull-right img-responsive"" alt=""mdc"" src=""" + HttpUtility.HtmlAttributeEncode(string.IsNullOrEmpty(user.Hospital.HospitalLogoUrl) ? "" : user.Hospital.HospitalLogoUrl.Replace("~", "..")) + "\" />");
                    // The hospital name is HTML-encoded because it goes into raw markup that the
                    // Literal outputs as is.
                    sb.Append(@"<h4 style=""margin-left:5px;font-size: 13px;"" class=""pull-right bold"">" + HttpUtility.HtmlEncode(user.Hospital.HospitalName) + "</h4>");
                    sb.Append(@"</div>");
                    sb.Append(@"<div class=""col-xs-12 visible-xs"">");
                    sb.Append(@"<img  runat=""server"" style=""height:55px;"" class=""pull-right img-responsive"" alt=""mdc"" src=""" + HttpUtility.HtmlAttributeEncode(string.IsNullOrEmpty(user.Hospital.HospitalLogoUrl) ? "" : user.Hospital.HospitalLogoUrl.Replace("~", "..")) + "\" />");
                    sb.Append(@"<h4 style=""margin-left:5px;font-size: 13px;"" class=""pull-right bold"">" + HttpUtility.HtmlEncode(user.Hospital.HospitalName) + "</h4>");
                    sb.Append(@"</div>");
                    sb.Append(@"<div class=""col-sm-12 visible-sm"">");
                    sb.Append(@"<img runat=""server"" style=""height:55px;"" class=""pull-right img-responsive"" style=""width: 60%; margin-left: 16%;"" alt=""mdc"" src=""" + HttpUtility.HtmlAttributeEncode(string.IsNullOrEmpty(user.Hospital.HospitalLogoUrl) ? "" : user.Hospital.HospitalLogoUrl.Replace("~", "..")) + "\" />");
                    sb.Append(@"<h4 style=""margin-left:5px;font-size: 13px;"" class=""pull-right bold"">" + HttpUtility.HtmlEncode(user.Hospital.HospitalName) + "</h4>");
                    sb.Append(@"</div>");
                    sb.Append(@"</div>");
                    sb.Append(@"</div>");

                    hospitalLogo.Text = sb.ToString();
                    hospitalLogo.Visible = true;
                }
                else
                {
                    // Users with no HospitalId get no logo block, and lblUserHospitalTitle keeps
                    // whatever the markup gives it.
                    hospitalLogo.Visible = false;
                }
            }
        }

        /// <summary>
        /// Decides access by the last segment of the request path alone, so folders are ignored.
        /// Every page the user may open must appear by that name in sp_GetAllUserPages.
        /// </summary>
        public bool IsAllowPage(string UserId, Uri PagePath)
        {
            try
            {
                using (var entity = new Re3ayaDB())
                {

                    // A request from the local machine to host "localhost" skips the lookup and is
                    // allowed.
                    if (Request.IsLocal && PagePath.DnsSafeHost.Equals("localhost"))
                    {
                        return true;
                    }

                    bool _result = false;

                    // FileInfo is used only to split the path. For example,
                    // "/Forms/PatientManagement" gives "PatientManagement" and "/Forms/Index.aspx"
                    // gives "Index.aspx", so the stored FilePath must match whichever form the URL
                    // uses.
                    System.IO.FileInfo fi = new System.IO.FileInfo(PagePath.AbsolutePath);
                    string sPageName = fi.Name;

                    List<sp_GetAllUserPages_Result> PagesQuery;
                    PagesQuery = entity.sp_GetAllUserPages(UserId).ToList();


                    // The match ignores case, for example "index" equals "Index", and rows with a
                    // null FilePath never match. An empty result list denies access.
                    _result = PagesQuery.Any(r => r.FilePath != null && r.FilePath.ToLower() == sPageName.ToLower());

                    return _result;
                }
            }
            catch (System.Threading.ThreadAbortException ex)
            {
                // Only ThreadAbortException is caught here. Other exceptions reach Page_Load's
                // catch and become a Login redirect.
                return false;
            }
        }

        /// <summary>
        /// Copies the user's ids and name into hidden fields, which render as hidden inputs in the
        /// page and post back with the form.
        /// </summary>
        public void GetEmployeeID(string userId)
        {
            try
            {
                using (var entity = new Re3ayaDB())
                {
                    var userMananger = HttpContext.Current.GetOwinContext().GetUserManager<ApplicationUserManager>();
                    // Single throws when no row, or more than one row, has this id. The catch
                    // below then redirects to Login.
                    var user = entity.AspNetUsers.Single(r => r.Id == userId);

                    HideUserID.Value = user.Id;
                    HideUserName.Value = user.UserFullName;


                    // A user can have several Doctors rows, and the last one in collection order
                    // supplies HideDoctorID. With none, the field keeps its previous value.
                    var doctor = user.Doctors.LastOrDefault();

                    if (doctor != null)
                        HideDoctorID.Value = doctor.ID.ToString();


                    // A null HospitalId leaves HideHospitalID unchanged rather than clearing it.
                    if (user.HospitalId != null)
                        HideHospitalID.Value = user.HospitalId.Value.ToString();
                }
            }
            catch (Exception ex)
            {
                Response.Redirect("~/Login");
            }

        }

        /// <summary>
        /// "ApplicationCookie" is the same scheme name as
        /// DefaultAuthenticationTypes.ApplicationCookie, so this removes the sign-in cookie before
        /// the redirect.
        /// </summary>
        protected void lnkLogout_OnClick(object sender, EventArgs e)
        {
            var authenticationManager = HttpContext.Current.GetOwinContext().Authentication;
            authenticationManager.SignOut("ApplicationCookie");
            Response.Redirect("~/Login.aspx");
        }

        /// <summary>
        /// The redirect runs only if reverting succeeds. If there is no impersonation, the
        /// exception escapes this handler.
        /// </summary>
        protected void lnkreturntoUser_ClickAsync(object sender, EventArgs e)
        {
            RevertImpersonationAsync();


            Response.Redirect("~/Forms/index");

        }

        /// <summary>
        /// Switches the session back from an impersonated user to the original one named in the
        /// current principal. It throws when ImpersonateClass.IsImpersonating reports false.
        /// </summary>
        public void RevertImpersonationAsync()
        {
            var contxt = HttpContext.Current;
            if (!ImpersonateClass.IsImpersonating(HttpContext.Current.User))
            {
                throw new Exception("Unable to remove impersonation because there is no impersonation");
            }

            // Create an identity for the original user

            var userMananger = HttpContext.Current.GetOwinContext().GetUserManager<ApplicationUserManager>();
            // The original user's identity is built before any sign-out, while
            // HttpContext.Current.User still carries the impersonation data needed to find that
            // user.
            string strOriginalUsername = ImpersonateClass.GetOriginalUsername(HttpContext.Current.User);
            var originalUser = userMananger.FindByName(strOriginalUsername);
            var identity = userMananger.CreateIdentity(originalUser, DefaultAuthenticationTypes.ApplicationCookie);

            using (var entity = new Re3ayaDB())
            {
                AspNetLogin log = new AspNetLogin();
                log.TechnicalUserId = originalUser.Id;
                // At this point the current user id is still the impersonated client, so the log
                // row pairs the original user (TechnicalUserId) with that client.
                log.ClientUserId = contxt.User.Identity.GetUserId();
                log.LoginType = false;  // impersonate login
                log.Time = DateTime.Now;
                entity.AspNetLogins.Add(log);
                entity.SaveChanges();
            }

            var authenticationManager = contxt.GetOwinContext().Authentication;
            // Signing out first drops the impersonated cookie. SignIn then issues a non-persistent
            // cookie for the original identity, which ends with the browser session.
            authenticationManager.SignOut(DefaultAuthenticationTypes.ApplicationCookie);
            authenticationManager.SignIn(new AuthenticationProperties { IsPersistent = false }, identity);


        }

        /// <summary>
        /// Same sign-out and redirect as lnkLogout_OnClick, wired to a different button.
        /// </summary>
        protected void LinkButton1_Click(object sender, EventArgs e)
        {
            var authenticationManager = HttpContext.Current.GetOwinContext().Authentication;
            authenticationManager.SignOut("ApplicationCookie");
            Response.Redirect("~/Login.aspx");
        }

        protected void LinkButton2_Click(object sender, EventArgs e)
        {
            var authenticationManager = HttpContext.Current.GetOwinContext().Authentication;
            authenticationManager.SignOut("ApplicationCookie");
            Response.Redirect("~/Login.aspx");
        }
        /// <summary>
        /// Signs in with a password and, on success, records the browser device and picks a landing
        /// page. The first matching rule wins: ReturnUrl, then ICU Doctor, ER Doctor, Hospital
        /// Manager, and otherwise PatientManagementNew.
        /// </summary>
        private async Task LoginFunction(string _username, string _password)
        {
            var userMananger = Context.GetOwinContext().GetUserManager<ApplicationUserManager>();
            var signinMananger = Context.GetOwinContext().GetUserManager<ApplicationSignInManager>();

            // The two false arguments make the cookie non-persistent and keep failed attempts from
            // counting toward lockout.
            var result = await signinMananger.PasswordSignInAsync(_username, _password, false, false);
            switch (result)
            {
                case SignInStatus.Success:

                    var currentUser = userMananger.FindByName(_username);
                    var _userid = currentUser.Id;

                    // A device row is written only when the page posted a non-empty device token.
                    // The return value is not used.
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



                    // A user with no roles gets no redirect and stays on this page.
                    if (currentUser.Roles.Count > 0)
                    {
                        if (Request.QueryString["ReturnUrl"] != null)
                        {
                            IdentityHelper.RedirectToReturnUrl(Request.QueryString["ReturnUrl"], Response);
                        }
                        else if (userMananger.IsInRole(currentUser.Id, "ICU Doctor"))
                        {
                            Response.Redirect("~/Forms/ICUPatientManagement");
                        }
                        else if (userMananger.IsInRole(currentUser.Id, "ER Doctor"))
                        {
                            Response.Redirect("~/Forms/PatientManagement");
                        }
                        else if (userMananger.IsInRole(currentUser.Id, "Hospital Manager"))
                        {
                            using (var entity = new Re3ayaDB())
                            {
                                // AsEnumerable loads the user rows into memory before filtering by
                                // id, and the last match is taken.
                                var manager = entity.AspNetUsers.AsEnumerable().LastOrDefault(r => r.Id == _userid);
                                if (manager != null)
                                {
                                    if (manager.HospitalId != null)
                                    {
                                        // A Hospital Manager without a HospitalId gets no redirect
                                        // and falls through to break.
                                        Response.Redirect(string.Format("~/Forms/HospitalDashboard?HospitalID={0}", manager.HospitalId.Value));
                                    }
                                }
                            }
                        }
                        else
                        {
                            Response.Redirect("~/Forms/PatientManagementNew");
                        }
                    }



                    break;
                case SignInStatus.LockedOut:
                    Response.Redirect("/Account/Lockout");
                    break;
                case SignInStatus.RequiresVerification:
                    // RememberMe is written as "False", and ReturnUrl is inserted into the query
                    // string without encoding.
                    Response.Redirect(String.Format("~/Account/TwoFactorAuthenticationSignIn?ReturnUrl={0}&RememberMe={1}",
                                                    Request.QueryString["ReturnUrl"],
                                                    false),
                                      true);
                    break;
                // A failed sign-in changes nothing on the page.
                case SignInStatus.Failure:
                default:

                    break;
            }
        }
        /// <summary>
        /// Gives a device token to a single user. The token's open sessions under other users are
        /// closed, and a new session row is added for this user unless one is already open. The
        /// result is the number of rows SaveChanges wrote.
        /// </summary>
        public int PostAspNetUserDevice(Classes.RtcAspNetUserDevice device)
        {
            using (Re3ayaDB dbo = new Re3ayaDB())
            {
                // Open rows are those with a null LogoutTime. Rows already closed keep their
                // original logout time.
                var UserLoginForLogOut = dbo.AspNetUserDevices.Where(x => x.TokenKey == device.TokenKey && x.UserId != device.UserId).ToList();
                for (int i = 0; i < UserLoginForLogOut.Count; i++)
                {
                    if (UserLoginForLogOut[i].LogoutTime == null)
                    {
                        UserLoginForLogOut[i].LogoutTime = DateTime.Now;
                    }
                }

                // The count runs against the database and looks only at this user's rows, so the
                // pending updates to other users do not affect it.
                var count = dbo.AspNetUserDevices.Count(r => r.TokenKey == device.TokenKey && r.UserId == device.UserId && r.LogoutTime == null);
                // Example: token T is open for user A and user B signs in with T. A's row is
                // closed, B has no open row, so one row is added and SaveChanges returns 2.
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
                    // If this user already has an open row for the token, only the logout updates
                    // to other users are saved.
                    return dbo.SaveChanges();
                }
            }
        }
    }

}
