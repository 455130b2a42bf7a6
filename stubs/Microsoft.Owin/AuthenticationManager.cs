// Replaces the package Microsoft.Owin (assembly Microsoft.Owin), namespace Microsoft.Owin.Security:
// IAuthenticationManager (SignIn, SignOut, User) and AuthenticationProperties.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using Microsoft.Owin;

namespace Microsoft.Owin.Security
{
    /// <summary>Options of a sign-in.</summary>
    public class AuthenticationProperties
    {
        /// <summary>True keeps the sign-in cookie after the browser closes.</summary>
        public bool IsPersistent { get; set; }
    }

    /// <summary>Signs the user of the current request in and out.</summary>
    public interface IAuthenticationManager
    {
        /// <summary>The signed-in user of this request.</summary>
        ClaimsPrincipal User { get; set; }

        /// <summary>
        /// Signs in each identity through the authentication middleware whose AuthenticationType
        /// equals the identity's AuthenticationType.
        /// </summary>
        void SignIn(AuthenticationProperties properties, params ClaimsIdentity[] identities);

        /// <summary>Signs out of the given authentication types (of all when none is given).</summary>
        void SignOut(params string[] authenticationTypes);
    }

    /// <summary>
    /// What an authentication middleware (e.g. the cookie one) registers for the current request
    /// so that SignIn / SignOut reach it.
    /// </summary>
    public interface IAuthenticationHandler
    {
        string AuthenticationType { get; }
        void SignIn(AuthenticationProperties properties, ClaimsIdentity identity);
        void SignOut();
    }

    /// <summary>The authentication manager of an <see cref="OwinContext"/>.</summary>
    public class AuthenticationManager : IAuthenticationManager
    {
        private const string HandlersKey = "security.Handlers";
        private readonly IOwinContext _context;

        public AuthenticationManager(IOwinContext context)
        {
            _context = context;
        }

        /// <summary>Makes <paramref name="handler"/> receive this request's sign-ins and sign-outs.</summary>
        public static void AddHandler(IOwinContext context, IAuthenticationHandler handler)
        {
            Handlers(context).Add(handler);
        }

        private static List<IAuthenticationHandler> Handlers(IOwinContext context)
        {
            var handlers = context.Get<List<IAuthenticationHandler>>(HandlersKey);
            if (handlers == null)
            {
                handlers = new List<IAuthenticationHandler>();
                context.Set(HandlersKey, handlers);
            }
            return handlers;
        }

        public ClaimsPrincipal User
        {
            get
            {
                IPrincipal user = _context.Request.User;
                return user as ClaimsPrincipal ?? (user == null ? null : new ClaimsPrincipal(user));
            }
            set { _context.Request.User = value; }
        }

        public void SignIn(AuthenticationProperties properties, params ClaimsIdentity[] identities)
        {
            foreach (var identity in identities)
            {
                var handler = Handlers(_context).FirstOrDefault(h =>
                    string.Equals(h.AuthenticationType, identity.AuthenticationType, StringComparison.Ordinal));
                if (handler == null)
                {
                    throw new InvalidOperationException(
                        "No authentication middleware handles the type '" + identity.AuthenticationType + "'.");
                }
                handler.SignIn(properties ?? new AuthenticationProperties(), identity);
            }
        }

        public void SignOut(params string[] authenticationTypes)
        {
            foreach (var handler in Handlers(_context))
            {
                if (authenticationTypes == null || authenticationTypes.Length == 0
                    || authenticationTypes.Contains(handler.AuthenticationType, StringComparer.Ordinal))
                {
                    handler.SignOut();
                }
            }
        }
    }
}
