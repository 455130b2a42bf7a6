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
        public bool IsApproved { get; set; }

        public ClaimsIdentity GenerateUserIdentity(ApplicationUserManager manager)
        {
            // Note the authenticationType must match the one defined in CookieAuthenticationOptions.AuthenticationType
            var userIdentity = manager.CreateIdentity(this, DefaultAuthenticationTypes.ApplicationCookie);
            return userIdentity;
        }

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

        public static ApplicationDbContext Create()
        {
            return new ApplicationDbContext();
        }
    }

    //------------------------------------------------- Impersonation ----------------------------------//

    public static class ImpersonateClass
    {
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
