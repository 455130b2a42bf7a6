// Replaces the packages Microsoft.Owin.Security.Cookies / Microsoft.Owin.Security: cookie
// authentication (CookieAuthenticationOptions, the middleware, app.UseCookieAuthentication).
// The cookie holds the claims of the signed-in identity, protected with
// System.Web.Security.MachineKey.Protect; it is read into the request's User on each request and
// written / cleared at once when the page calls SignIn / SignOut.
using System;
using System.IO;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using System.Web.Security;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Cookies;

namespace Microsoft.Owin.Security.Cookies
{
    /// <summary>Settings of the sign-in cookie.</summary>
    public class CookieAuthenticationOptions
    {
        /// <summary>Identities of this type are written to the cookie (e.g. "ApplicationCookie").</summary>
        public string AuthenticationType { get; set; } = "Cookies";

        /// <summary>The login page. Kept for the start-up code; nothing redirects to it here.</summary>
        public PathString LoginPath { get; set; }

        /// <summary>Defaults to ".AspNet." + AuthenticationType.</summary>
        public string CookieName { get; set; }

        public string CookiePath { get; set; } = "/";

        public bool CookieHttpOnly { get; set; } = true;

        /// <summary>How long a sign-in lasts.</summary>
        public TimeSpan ExpireTimeSpan { get; set; } = TimeSpan.FromDays(14);
    }

    /// <summary>Authenticates the request from the cookie and handles SignIn / SignOut.</summary>
    public class CookieAuthenticationMiddleware : OwinMiddleware
    {
        private readonly CookieAuthenticationOptions _options;

        public CookieAuthenticationMiddleware(OwinMiddleware next, CookieAuthenticationOptions options)
            : base(next)
        {
            _options = options;
            if (string.IsNullOrEmpty(_options.CookieName))
            {
                _options.CookieName = ".AspNet." + _options.AuthenticationType;
            }
        }

        public override Task Invoke(IOwinContext context)
        {
            AuthenticationManager.AddHandler(context, new Handler(context, _options));

            var identity = CookieTicket.Read(context.Request.GetCookie(_options.CookieName), _options.AuthenticationType);
            if (identity != null)
            {
                context.Request.User = new ClaimsPrincipal(identity);
            }
            return Next.Invoke(context);
        }

        private class Handler : IAuthenticationHandler
        {
            private readonly IOwinContext _context;
            private readonly CookieAuthenticationOptions _options;

            public Handler(IOwinContext context, CookieAuthenticationOptions options)
            {
                _context = context;
                _options = options;
            }

            public string AuthenticationType => _options.AuthenticationType;

            public void SignIn(AuthenticationProperties properties, ClaimsIdentity identity)
            {
                DateTime expiresUtc = DateTime.UtcNow.Add(_options.ExpireTimeSpan);
                var cookie = NewCookieOptions();
                if (properties.IsPersistent)
                {
                    cookie.Expires = expiresUtc;
                }
                _context.Response.AppendCookie(_options.CookieName, CookieTicket.Write(identity, expiresUtc), cookie);
            }

            public void SignOut()
            {
                _context.Response.DeleteCookie(_options.CookieName, NewCookieOptions());
            }

            private CookieOptions NewCookieOptions()
            {
                return new CookieOptions { Path = _options.CookiePath, HttpOnly = _options.CookieHttpOnly };
            }
        }
    }

    /// <summary>
    /// The cookie value: authentication type, expiry and claims (type and value pairs), written with
    /// a BinaryWriter, protected with MachineKey.Protect and encoded as base64url.
    /// </summary>
    internal static class CookieTicket
    {
        private const byte Version = 1;

        private static string[] Purposes(string authenticationType)
        {
            return new[] { "Microsoft.Owin.Security.Cookies", authenticationType };
        }

        public static string Write(ClaimsIdentity identity, DateTime expiresUtc)
        {
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                writer.Write(Version);
                writer.Write(identity.AuthenticationType);
                writer.Write(expiresUtc.Ticks);
                int count = 0;
                foreach (var unused in identity.Claims) count++;
                writer.Write(count);
                foreach (var claim in identity.Claims)
                {
                    writer.Write(claim.Type);
                    writer.Write(claim.Value);
                }
            }
            byte[] protectedBytes = MachineKey.Protect(stream.ToArray(), Purposes(identity.AuthenticationType));
            return Convert.ToBase64String(protectedBytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>The identity in the cookie, or null when it is missing, altered or expired.</summary>
        public static ClaimsIdentity Read(string value, string authenticationType)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            try
            {
                string base64 = value.Replace('-', '+').Replace('_', '/');
                base64 = base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');
                // Unprotect throws (under Mono even a NullReferenceException) on altered data.
                byte[] bytes = MachineKey.Unprotect(Convert.FromBase64String(base64), Purposes(authenticationType));
                if (bytes == null)
                {
                    return null;
                }
                using (var reader = new BinaryReader(new MemoryStream(bytes), Encoding.UTF8))
                {
                    if (reader.ReadByte() != Version || reader.ReadString() != authenticationType)
                    {
                        return null;
                    }
                    if (new DateTime(reader.ReadInt64(), DateTimeKind.Utc) < DateTime.UtcNow)
                    {
                        return null;
                    }
                    var identity = new ClaimsIdentity(authenticationType, ClaimTypes.Name, ClaimTypes.Role);
                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        string type = reader.ReadString();
                        identity.AddClaim(new Claim(type, reader.ReadString()));
                    }
                    return identity;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

namespace Owin
{
    /// <summary>app.UseCookieAuthentication(options) in the start-up code.</summary>
    public static class CookieAuthenticationExtensions
    {
        public static IAppBuilder UseCookieAuthentication(this IAppBuilder app, CookieAuthenticationOptions options)
        {
            return app.Use(typeof(CookieAuthenticationMiddleware), options);
        }
    }
}
