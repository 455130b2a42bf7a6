// Replaces the package Microsoft.AspNet.Identity.Owin (namespace Microsoft.AspNet.Identity.Owin):
// SignInManager<TUser, TKey>, SignInStatus and the synchronous SignIn extension.
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Owin.Security;

namespace Microsoft.AspNet.Identity.Owin
{
    public enum SignInStatus
    {
        Success,
        LockedOut,
        RequiresVerification,
        Failure
    }

    public class SignInManager<TUser, TKey> : IDisposable
        where TUser : class, IUser<TKey>
        where TKey : IEquatable<TKey>
    {
        public SignInManager(UserManager<TUser, TKey> userManager, IAuthenticationManager authenticationManager)
        {
            UserManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
            AuthenticationManager = authenticationManager ?? throw new ArgumentNullException(nameof(authenticationManager));
        }

        public UserManager<TUser, TKey> UserManager { get; set; }
        public IAuthenticationManager AuthenticationManager { get; set; }
        public string AuthenticationType { get; set; } = DefaultAuthenticationTypes.ApplicationCookie;

        public virtual Task<ClaimsIdentity> CreateUserIdentityAsync(TUser user)
        {
            return UserManager.CreateIdentityAsync(user, AuthenticationType);
        }

        /// <summary>Writes the sign-in cookie for <paramref name="user"/>. rememberBrowser is ignored (no two-factor sign-in here).</summary>
        public virtual async Task SignInAsync(TUser user, bool isPersistent, bool rememberBrowser)
        {
            ClaimsIdentity identity = await CreateUserIdentityAsync(user).ConfigureAwait(false);
            AuthenticationManager.SignIn(new AuthenticationProperties { IsPersistent = isPersistent }, identity);
        }

        /// <summary>
        /// Finds the user by name and checks the password with the user manager's hasher; on a
        /// match signs in and returns Success, else Failure. shouldLockout is ignored (no lock-out here).
        /// </summary>
        public virtual async Task<SignInStatus> PasswordSignInAsync(string userName, string password, bool isPersistent, bool shouldLockout)
        {
            TUser user = await UserManager.FindByNameAsync(userName).ConfigureAwait(false);
            if (user == null || !await UserManager.CheckPasswordAsync(user, password).ConfigureAwait(false))
            {
                return SignInStatus.Failure;
            }
            await SignInAsync(user, isPersistent, false).ConfigureAwait(false);
            return SignInStatus.Success;
        }

        public void Dispose()
        {
        }
    }

    public static class SignInManagerExtensions
    {
        public static void SignIn<TUser, TKey>(this SignInManager<TUser, TKey> manager, TUser user, bool isPersistent, bool rememberBrowser)
            where TUser : class, IUser<TKey>
            where TKey : IEquatable<TKey>
        {
            manager.SignInAsync(user, isPersistent, rememberBrowser).GetAwaiter().GetResult();
        }
    }
}
