// Replaces the package Microsoft.Owin.Host.SystemWeb (assembly Microsoft.Owin.Host.SystemWeb):
// the module that runs the OWIN start-up in ASP.NET. Register it in web.config:
//   <system.web><httpModules>
//     <add name="OwinHttpModule" type="Microsoft.Owin.Host.SystemWeb.OwinHttpModule, Microsoft.Owin.Host.SystemWeb" />
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Owin;
using Owin;

namespace Microsoft.Owin.Host.SystemWeb
{
    /// <summary>
    /// On the first request, finds the class named by [assembly: OwinStartup(typeof(X))] and calls
    /// X.Configuration(IAppBuilder) once. Then for each request, at AuthenticateRequest, makes the
    /// OwinContext (read by HttpContext.GetOwinContext()) and runs the middleware in the order the
    /// start-up added them: the cookie middleware puts the signed-in user into HttpContext.User
    /// and Thread.CurrentPrincipal. At EndRequest it disposes the per-request objects.
    /// </summary>
    public class OwinHttpModule : IHttpModule
    {
        internal const string ContextKey = "owin.Context";

        private static readonly object StartupLock = new object();
        private static OwinMiddleware _pipeline;

        public void Init(HttpApplication application)
        {
            application.AuthenticateRequest += OnAuthenticateRequest;
            application.EndRequest += OnEndRequest;
        }

        public void Dispose()
        {
        }

        private static OwinMiddleware Pipeline()
        {
            lock (StartupLock)
            {
                if (_pipeline == null)
                {
                    var builder = new AppBuilder();
                    RunStartup(builder);
                    _pipeline = builder.Build();
                }
                return _pipeline;
            }
        }

        private static void RunStartup(IAppBuilder builder)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var attribute = (OwinStartupAttribute)Attribute.GetCustomAttribute(assembly, typeof(OwinStartupAttribute));
                if (attribute != null)
                {
                    object startup = Activator.CreateInstance(attribute.StartupType);
                    attribute.StartupType.GetMethod("Configuration", new[] { typeof(IAppBuilder) })
                        .Invoke(startup, new object[] { builder });
                    return;
                }
            }
            throw new InvalidOperationException("No assembly has an [assembly: OwinStartup(typeof(...))] attribute.");
        }

        private static void OnAuthenticateRequest(object sender, EventArgs e)
        {
            HttpContext http = ((HttpApplication)sender).Context;
            var context = new OwinContext(new SystemWebRequest(http), new SystemWebResponse(http));
            http.Items[ContextKey] = context;
            Pipeline().Invoke(context).GetAwaiter().GetResult();
        }

        private static void OnEndRequest(object sender, EventArgs e)
        {
            HttpContext http = ((HttpApplication)sender).Context;
            var context = http.Items[ContextKey] as OwinContext;
            if (context != null)
            {
                http.Items.Remove(ContextKey);
                context.DisposeRegistered();
            }
        }
    }

    /// <summary>The IAppBuilder given to the start-up class: a list of middleware types.</summary>
    internal class AppBuilder : IAppBuilder
    {
        private readonly List<KeyValuePair<Type, object[]>> _middleware = new List<KeyValuePair<Type, object[]>>();

        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        public IAppBuilder Use(object middleware, params object[] args)
        {
            var type = middleware as Type;
            if (type == null || !typeof(OwinMiddleware).IsAssignableFrom(type))
            {
                throw new NotSupportedException("Only OwinMiddleware types can be added.");
            }
            _middleware.Add(new KeyValuePair<Type, object[]>(type, args ?? new object[0]));
            return this;
        }

        /// <summary>Chains the middleware, the first added running first.</summary>
        public OwinMiddleware Build()
        {
            OwinMiddleware next = new EndOfChain();
            for (int i = _middleware.Count - 1; i >= 0; i--)
            {
                var args = new List<object> { next };
                args.AddRange(_middleware[i].Value);
                next = (OwinMiddleware)Activator.CreateInstance(_middleware[i].Key, args.ToArray());
            }
            return next;
        }

        /// <summary>The rest of the request is the ASP.NET page or controller: nothing to do here.</summary>
        private class EndOfChain : OwinMiddleware
        {
            public EndOfChain() : base(null)
            {
            }

            public override Task Invoke(IOwinContext context)
            {
                return Task.FromResult(0);
            }
        }
    }

    /// <summary>IOwinRequest over HttpContext.</summary>
    internal class SystemWebRequest : IOwinRequest
    {
        private readonly HttpContext _http;

        public SystemWebRequest(HttpContext http)
        {
            _http = http;
        }

        /// <summary>Setting it sets both HttpContext.User and Thread.CurrentPrincipal.</summary>
        public IPrincipal User
        {
            get { return _http.User; }
            set
            {
                _http.User = value;
                Thread.CurrentPrincipal = value;
            }
        }

        public string GetCookie(string name)
        {
            return _http.Request.Cookies[name]?.Value;
        }
    }

    /// <summary>IOwinResponse over HttpContext: cookies go straight into Response.Cookies.</summary>
    internal class SystemWebResponse : IOwinResponse
    {
        private readonly HttpContext _http;

        public SystemWebResponse(HttpContext http)
        {
            _http = http;
        }

        public void AppendCookie(string name, string value, CookieOptions options)
        {
            var cookie = new HttpCookie(name, value)
            {
                Path = options.Path,
                HttpOnly = options.HttpOnly,
                Secure = options.Secure
            };
            if (options.Expires.HasValue)
            {
                cookie.Expires = options.Expires.Value;
            }
            _http.Response.Cookies.Set(cookie);
        }

        public void DeleteCookie(string name, CookieOptions options)
        {
            _http.Response.Cookies.Set(new HttpCookie(name, string.Empty)
            {
                Path = options.Path,
                HttpOnly = options.HttpOnly,
                Secure = options.Secure,
                Expires = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)
            });
        }
    }
}

namespace System.Web
{
    /// <summary>HttpContext.GetOwinContext(), as the pages and controllers call it.</summary>
    public static class HttpContextExtensions
    {
        public static IOwinContext GetOwinContext(this HttpContext context)
        {
            var owinContext = context.Items[Microsoft.Owin.Host.SystemWeb.OwinHttpModule.ContextKey] as IOwinContext;
            if (owinContext == null)
            {
                throw new InvalidOperationException(
                    "No OWIN context for this request: is Microsoft.Owin.Host.SystemWeb.OwinHttpModule registered in web.config?");
            }
            return owinContext;
        }
    }
}
