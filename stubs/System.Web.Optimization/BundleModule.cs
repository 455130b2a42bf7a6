// Part of the stand-in for Microsoft.AspNet.Web.Optimization: the HTTP module that answers a GET (or
// HEAD) for a registered bundle's path with the concatenation of its existing files.
// Registered in web.config as "System.Web.Optimization.BundleModule, System.Web.Optimization".
namespace System.Web.Optimization
{
    public class BundleModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.BeginRequest += (sender, e) =>
            {
                var app = (HttpApplication)sender;
                var request = app.Context.Request;
                if (request.HttpMethod != "GET" && request.HttpMethod != "HEAD") return;
                var bundle = BundleTable.Bundles.GetBundleFor(request.AppRelativeCurrentExecutionFilePath);
                if (bundle == null) return;
                var response = app.Context.Response;
                response.ContentType = bundle.ContentType;
                response.Write(VirtualFiles.BuildContent(bundle));
                app.CompleteRequest();
            };
        }

        public void Dispose() { }
    }
}
