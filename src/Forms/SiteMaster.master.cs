/*
 * Master page that guards every content page placed in it. Page_Init reuses or issues an
 * anti-forgery GUID, puts it in a cookie and ViewStateUserKey, and hooks the content page's
 * PreLoad. On the first GET, PreLoad stores that token and the user name in view state; on
 * postback it checks both. Page_Load sends anyone unauthenticated, or lacking the current page in
 * their allowed list, to login. Otherwise it fills hidden fields with user, doctor and hospital
 * ids. Handlers sign the user out or end an impersonation, logging the switch back.
 */
using System;
using System.Security.Claims;
using System.Web;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using Microsoft.AspNet.Identity.EntityFramework;
using NLog;
using Re3ayaApp.Models;
using System.IO;
using System.Linq;
using System.Web.Security;

namespace Re3ayaApp.Forms
{
    public partial class SiteMaster : System.Web.UI.MasterPage
    {
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        private const string AntiXsrfUserNameKey = "__AntiXsrfUserName";
        /// <summary>
        /// Set in Page_Init and compared in master_Page_PreLoad, so Init must run first in the same
        /// request.
        /// </summary>
        private string _antiXsrfTokenValue;

        protected void Page_Init(object sender, EventArgs e)
        {
            // The code below helps to protect against XSRF attacks
            var requestCookie = Request.Cookies[AntiXsrfTokenKey];
            Guid requestCookieGuidValue;
            // A cookie is only reused when it parses as a GUID; any other value is replaced with a
            // fresh token and cookie.
            if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
            {
                // Use the Anti-XSRF token from the cookie
                _antiXsrfTokenValue = requestCookie.Value;
                // Tying ViewStateUserKey to the token makes view state posted with another token
                // fail its integrity check.
                Page.ViewStateUserKey = _antiXsrfTokenValue;
            }
            else
            {
                // Generate a new Anti-XSRF token and save to the cookie
                _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
                Page.ViewStateUserKey = _antiXsrfTokenValue;
                var responseCookie = new HttpCookie(AntiXsrfTokenKey)
                {
                    HttpOnly = true,
                    Value = _antiXsrfTokenValue
                };
                // The cookie is marked Secure only when forms authentication requires SSL and this
                // request is actually over HTTPS.
                if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                {
                    responseCookie.Secure = true;
                }
                Response.Cookies.Set(responseCookie);
            }

            // PreLoad runs after view state is restored, so the handler can read back the values
            // it saved on the first request.
            Page.PreLoad += master_Page_PreLoad;
        }

        protected void master_Page_PreLoad(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Set Anti-XSRF token
                ViewState[AntiXsrfTokenKey] = Page.ViewStateUserKey;
                // A null name is stored as an empty string, so an anonymous user compares equal on
                // postback.
                ViewState[AntiXsrfUserNameKey] = Context.User.Identity.Name ?? String.Empty;
            }
            else
            {
                // Validate the Anti-XSRF token
                if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue
                    || (string)ViewState[AntiXsrfUserNameKey] != (Context.User.Identity.Name ?? String.Empty))
                {
                    // Thrown when the cookie token or the signed-in name differs from what was
                    // stored when the page was first rendered.
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }
            }
        }
        static readonly private Logger Logger = LogManager.GetCurrentClassLogger();
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                var url = HttpContext.Current.Request.Url;
                if (HttpContext.Current.User.Identity.IsAuthenticated)
                {
                    string UID = HttpContext.Current.User.Identity.GetUserId();
                    if (IsAllowPage(UID, url))
                    {                   
                        // Hidden fields are filled only on the first load. On postbacks they keep
                        // their posted values.
                        if (!IsPostBack)
                        {
                            PlaceHolder1.Visible = false;
                            lnkreturntoUser.Visible = false;
                            GetEmployeeID(UID);
                        }

                    }
                    else
                    {
                        Response.Redirect("~/Login");
                    }

                }
                else
                {
                    Response.Redirect("~/Login");
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged with its inner exception, and the user is then sent to
                // login.
                Logger.Error(ex.Message + "---" + ex.InnerException?.ToString());
                Response.Redirect("~/Login");
            }
        }

        /// <summary>
        /// Compares the file name of the requested URL, ignoring case, with the FilePath entries
        /// from sp_GetAllUserPages. For example, "/Forms/UserManagement.aspx" becomes
        /// "UserManagement.aspx", and extensionless "/Forms/index" must match an entry "index".
        /// Returns false for an empty list, and rows with null FilePath are skipped.
        /// </summary>
        public bool IsAllowPage(string UserId, Uri PagePath)
        {
            try
            {
                using (Re3ayaDB db = new Re3ayaDB())
                {
                    // Requests from the local machine addressed to "localhost" skip the permission
                    // check.
                    if (Request.IsLocal && PagePath.DnsSafeHost == "localhost")
                    {
                        return true;
                    }
                    
                    var isAllow = false;
                    var pageFile = new FileInfo(PagePath.AbsolutePath);
                    var sPageName = pageFile.Name;
                    var iPages = db.sp_GetAllUserPages(UserId).ToList();
                    isAllow = iPages.Any(r => r.FilePath != null && r.FilePath.ToLower() == sPageName.ToLower());

                    return isAllow;
                }
            }
            catch (System.Threading.ThreadAbortException ex)
            {
                Logger.Error(ex.Message + "---" + ex.InnerException.Message);
                return false;
            }

        }

        /// <summary>
        /// Single throws when there is no user row, or more than one, for the id. The catch then
        /// logs and redirects to login.
        /// </summary>
        public void GetEmployeeID(string userId)
        {
            try
            {
                using (var db = new Re3ayaDB())
                {
                    ApplicationUserManager userManager = HttpContext.Current.GetOwinContext().GetUserManager<ApplicationUserManager>();
                    var user = db.AspNetUsers.Single(r => r.Id == userId);

                    HideUserID.Value = user.Id;
                    HideUserName.Value = user.UserFullName;

                    // Takes the last doctor linked to the user. The field stays unset when there
                    // is none, as does the hospital field when HospitalId is null.
                    var doctor = user.Doctors.LastOrDefault();
                    if (doctor != null)
                        HideDoctorID.Value = doctor.ID.ToString();
                    if (user.HospitalId != null)
                        HideHospitalID.Value = user.HospitalId.Value.ToString();

                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message + "--" + ex.InnerException?.Message);
                Response.Redirect("~/Login");
            }
        }
        /// <summary>
        /// Removes the application cookie sign-in and sends the browser to the login page.
        /// </summary>
        protected void lnkLogout_OnClick(object sender, EventArgs e)
        {           
            IAuthenticationManager AuthenticationManager = HttpContext.Current.GetOwinContext().Authentication;
            AuthenticationManager.SignOut(DefaultAuthenticationTypes.ApplicationCookie);
            Response.Redirect("~/Login.aspx");
        }

        /// <summary>
        /// Switches back to the original account before leaving for the index page.
        /// </summary>
        protected void lnkreturntoUser_ClickAsync(object sender, EventArgs e)
        {
            RevertImpersonationAsync();      
            Response.Redirect("~/Forms/index");
        }
        /// <summary>
        /// Rebuilds the original user's identity from the name kept in the impersonation claims. It
        /// records a login row, then swaps the cookie. The identity is created first, and the row
        /// is saved while the current user is still the impersonated one, so ClientUserId gets that
        /// id. TechnicalUserId gets the original user's id, and LoginType is false. The new sign-in
        /// cookie is not persistent.
        /// </summary>
        public void RevertImpersonationAsync()
        {
            var currentcontext = HttpContext.Current;
           
            if (!ImpersonateClass.IsImpersonating(HttpContext.Current.User))
            {
                // Calling this without an active impersonation throws instead of signing anyone
                // in.
                throw new Exception("Unable to remove impersonation because there is no impersonation");
            }
            var userManager = HttpContext.Current.GetOwinContext().GetUserManager<ApplicationUserManager>();
            var originalUsername = ImpersonateClass.GetOriginalUsername(HttpContext.Current.User);
            var user = userManager.FindByName(originalUsername);
            var newIdentity = userManager.CreateIdentity(user, DefaultAuthenticationTypes.ApplicationCookie);
            using (Re3ayaDB entity = new Re3ayaDB())
            {
         
                AspNetLogin login = new AspNetLogin();
                login.TechnicalUserId = user.Id;
                login.ClientUserId = currentcontext.User.Identity.GetUserId();
                login.LoginType = false;
                login.Time = DateTime.Now;
                entity.AspNetLogins.Add(login);
                entity.SaveChanges();
            }
            var context = currentcontext.GetOwinContext();
            var authenticationManager = context.Authentication;
            authenticationManager.SignOut(DefaultAuthenticationTypes.ApplicationCookie);
            authenticationManager.SignIn(new AuthenticationProperties { IsPersistent = false }, newIdentity);
        }
        /// <summary>
        /// Same sign-out and login redirect as lnkLogout_OnClick.
        /// </summary>
        protected void ibLogOutButton_Click(object sender, EventArgs e)
        {
            IAuthenticationManager AuthenticationManager = HttpContext.Current.GetOwinContext().Authentication;
            AuthenticationManager.SignOut(DefaultAuthenticationTypes.ApplicationCookie);
            Response.Redirect("~/Login.aspx");
        }
        /// <summary>
        /// Same sign-out and login redirect as lnkLogout_OnClick.
        /// </summary>
        protected void lbLogOutButton_Click(object sender, EventArgs e)
        {
            IAuthenticationManager AuthenticationManager = HttpContext.Current.GetOwinContext().Authentication;
            AuthenticationManager.SignOut(DefaultAuthenticationTypes.ApplicationCookie);
            Response.Redirect("~/Login.aspx");
        }
        /// <summary>
        /// Same sign-out and login redirect as lnkLogout_OnClick.
        /// </summary>
        protected void LinkButton1_Click(object sender, EventArgs e)
        {
            IAuthenticationManager AuthenticationManager = HttpContext.Current.GetOwinContext().Authentication;
            AuthenticationManager.SignOut(DefaultAuthenticationTypes.ApplicationCookie);
            Response.Redirect("~/Login.aspx");
        }
    }
}
