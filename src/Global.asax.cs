using System;
using System.Web;
using System.Web.Http;
using System.Web.Optimization;
using System.Web.Routing;
using Newtonsoft.Json;

namespace Re3ayaApp
{
    public class Global : HttpApplication
    {
        void Application_Start(object sender, EventArgs e)
        {
            // Web API: the controllers carry their routes as attributes.
            GlobalConfiguration.Configure(config =>
            {
                config.MapHttpAttributeRoutes();
                // Without the XML formatter, API responses are JSON whatever the Accept header
                // asks for.
                config.Formatters.Remove(config.Formatters.XmlFormatter);
                // Entities link back to each other, such as a user and its doctor rows. Loops are
                // skipped rather than failing serialization.
                config.Formatters.JsonFormatter.SerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            });
            RegisterRoutes(RouteTable.Routes);
            BundleConfig.RegisterBundles(BundleTable.Bundles);
            AppBundleConfig.RegisterBundles(BundleTable.Bundles);
            DevExtremeBundleConfig.RegisterBundles(BundleTable.Bundles);
        }

        // The pages are reached without their extension: ~/Login, ~/Forms/X, ~/Account/X.
        static void RegisterRoutes(RouteCollection routes)
        {
            // Files that exist on disk, such as a page requested with .aspx, are served directly
            // and bypass these routes.
            routes.RouteExistingFiles = false;
            routes.Ignore("{resource}.axd/{*pathInfo}");
            routes.MapPageRoute("Forms", "Forms/{page}", "~/Forms/{page}.aspx");
            routes.MapPageRoute("Account", "Account/{page}", "~/Account/{page}.aspx");
            // This route matches a single segment only, so Forms/X and Account/X never reach it.
            routes.MapPageRoute("Root", "{page}", "~/{page}.aspx");
        }
    }
}
