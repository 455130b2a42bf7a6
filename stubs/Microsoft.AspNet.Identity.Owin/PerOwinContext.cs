// Replaces the package Microsoft.AspNet.Identity.Owin: IdentityFactoryOptions,
// app.CreatePerOwinContext (namespace Owin) and the OwinContextExtensions Get / Set /
// GetUserManager (namespace Microsoft.AspNet.Identity.Owin).
using System;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin;

namespace Microsoft.AspNet.Identity.Owin
{
    /// <summary>Passed to the per-request factory methods (e.g. ApplicationUserManager.Create); carries nothing here.</summary>
    public class IdentityFactoryOptions<T> where T : IDisposable
    {
    }

    public static class OwinContextExtensions
    {
        private static string KeyOf<T>()
        {
            return "AspNet.Identity.Owin:" + typeof(T).AssemblyQualifiedName;
        }

        /// <summary>The per-request object of type T (registered with CreatePerOwinContext), or null.</summary>
        public static T Get<T>(this IOwinContext context)
        {
            return context.Get<T>(KeyOf<T>());
        }

        public static IOwinContext Set<T>(this IOwinContext context, T value)
        {
            return context.Set(KeyOf<T>(), value);
        }

        /// <summary>Same as Get&lt;TManager&gt;(); also used for the sign-in manager.</summary>
        public static TManager GetUserManager<TManager>(this IOwinContext context)
        {
            return context.Get<TManager>();
        }
    }

    /// <summary>Makes one T per request, stores it in the context and disposes it when the request ends.</summary>
    public class IdentityFactoryMiddleware<T> : OwinMiddleware where T : class, IDisposable
    {
        private readonly IdentityFactoryOptions<T> _options;
        private readonly Func<IdentityFactoryOptions<T>, IOwinContext, T> _create;

        public IdentityFactoryMiddleware(OwinMiddleware next, IdentityFactoryOptions<T> options,
            Func<IdentityFactoryOptions<T>, IOwinContext, T> create)
            : base(next)
        {
            _options = options;
            _create = create;
        }

        public override Task Invoke(IOwinContext context)
        {
            T instance = _create(_options, context);
            context.Set(instance);
            if (instance != null)
            {
                context.RegisterForDispose(instance);
            }
            return Next.Invoke(context);
        }
    }
}

namespace Owin
{
    public static class AppBuilderExtensions
    {
        public static IAppBuilder CreatePerOwinContext<T>(this IAppBuilder app, Func<T> createCallback)
            where T : class, IDisposable
        {
            return app.CreatePerOwinContext<T>((options, context) => createCallback());
        }

        public static IAppBuilder CreatePerOwinContext<T>(this IAppBuilder app,
            Func<IdentityFactoryOptions<T>, IOwinContext, T> createCallback)
            where T : class, IDisposable
        {
            return app.Use(typeof(IdentityFactoryMiddleware<T>), new IdentityFactoryOptions<T>(), createCallback);
        }
    }
}
