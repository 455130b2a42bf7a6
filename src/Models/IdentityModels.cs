/*
 * Extends the Identity user with an approval flag and builds its cookie identity through the user
 * manager. The Entity Framework context is bound to the "DefaultConnection" connection string.
 * Extension methods on IPrincipal read two claims, "UserImpersonation" and "OriginalUsername", to
 * report an impersonated session and the user behind it. IdentityHelper reads the code and user id
 * from account-link query strings and redirects after sign-in, sending any non-local return URL to
 * the site root.
 */
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;
using System.Security;
using System.Security.Principal;
using System.Linq;

namespace Re3ayaApp.Models
{
    // You can add profile data for the user by adding more properties to your ApplicationUser class, please visit https://go.microsoft.com/fwlink/?LinkID=317594 to learn more.
    public class ApplicationUser : IdentityUser
    {
        /// <summary>
        /// This flag lives on the user row alongside the Identity columns. Nothing in this file
        /// reads it.
        /// </summary>
        public bool IsApproved { get; set; }

        public ClaimsIdentity GenerateUserIdentity(ApplicationUserManager manager)
        {
            // Note the authenticationType must match the one defined in CookieAuthenticationOptions.AuthenticationType
            var userIdentity = manager.CreateIdentity(this, DefaultAuthenticationTypes.ApplicationCookie);
            return userIdentity;
        }

        /// <summary>
        /// Not truly asynchronous: the identity is built synchronously on the caller's thread and
        /// then wrapped in a completed task.
        /// </summary>
        public Task<ClaimsIdentity> GenerateUserIdentityAsync(ApplicationUserManager manager)
        {
            return Task.FromResult(GenerateUserIdentity(manager));
        }
    }

    public class ApplicationDbContext : IdentityDbContext<ApplicationUser>
    {
        public ApplicationDbContext()
            : base("DefaultConnection", throwIfV1Schema: false)
        {
        }

        /// <summary>
        /// This factory returns a fresh context on each call, for code that needs a creation
        /// delegate rather than a constructor.
        /// </summary>
        public static ApplicationDbContext Create()
        {
            return new ApplicationDbContext();
        }
    }

    //------------------------------------------------- Impersonation ----------------------------------//

    public static class ImpersonateClass
    {
        /// <summary>
        /// Returns false for a null principal and for any principal that is not a ClaimsPrincipal.
        /// Otherwise it needs a "UserImpersonation" claim whose value is exactly "true"; a value
        /// such as "True" or "1" counts as not impersonating.
        /// </summary>
        public static bool IsImpersonating(this IPrincipal principal)
        {
            if (principal == null)
            {
                return false;
            }
            var claimsPrincipal = principal as ClaimsPrincipal;
            if (claimsPrincipal == null)
            {
                return false;
            }
            return claimsPrincipal.HasClaim("UserImpersonation", "true");
        }

        /// <summary>
        /// Returns an empty string rather than null on every path that fails: no principal, no
        /// claims, not impersonating, or no OriginalUsername claim.
        /// </summary>
        public static string GetOriginalUsername(this IPrincipal principal)
        {
            if (principal == null)
            {
                return string.Empty;
            }
            var claimsPrincipal = principal as ClaimsPrincipal;
            if (claimsPrincipal == null)
            {
                return string.Empty;
            }
            if (!claimsPrincipal.IsImpersonating())
            {
                return string.Empty;
            }
            // SingleOrDefault throws if the principal carries more than one "OriginalUsername"
            // claim, so exactly one such claim must be issued per identity.
            var claim = claimsPrincipal.Claims
              .SingleOrDefault(c => c.Type == "OriginalUsername");
            if (claim == null)
            {
                return string.Empty;
            }
            return claim.Value;
        }
    }
}

namespace Re3ayaApp
{
    /// <summary>
    /// Query-string keys of the account links, and the redirect after sign-in.
    /// </summary>
    public static class IdentityHelper
    {
        public const string CodeKey = "code";
        public const string UserIdKey = "userId";

        public static string GetCodeFromRequest(HttpRequest request)
        {
            return request.QueryString[CodeKey];
        }

        public static string GetUserIdFromRequest(HttpRequest request)
        {
            // The query value is passed through HttpUtility.UrlDecode before it is returned,
            // unlike the code value above.
            return HttpUtility.UrlDecode(request.QueryString[UserIdKey]);
        }

        /// <summary>
        /// A path on this site: "/x" (but not "//host" or "/\host") or "~/x".
        /// </summary>
        private static bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            // Worked cases: "/" and "/home" pass; "//host/x" and "/\host" fail on the second
            // character, because browsers treat them as links to another host.
            if (url[0] == '/')
            {
                return url.Length == 1 || (url[1] != '/' && url[1] != '\\');
            }
            return url.Length > 1 && url[0] == '~' && url[1] == '/';
        }

        /// <summary>Redirects to <paramref name="returnUrl"/> if it is local, else to the home page.</summary>
        public static void RedirectToReturnUrl(string returnUrl, HttpResponse response)
        {
            if (IsLocalUrl(returnUrl))
            {
                // The single-argument Response.Redirect also ends the current response, so nothing
                // after this call runs for the request.
                response.Redirect(returnUrl);
            }
            else
            {
                response.Redirect("~/");
            }
        }
    }
}
