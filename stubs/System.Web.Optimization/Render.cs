// Stand-in for Microsoft.AspNet.Web.Optimization's Scripts and Styles, as page markup calls them:
// <%: Scripts.Render("~/bundles/x") %> and <%: Styles.Render("~/Content/css/x") %>.
// With BundleTable.EnableOptimizations on, one tag to the bundle URL with "?v=" and a version;
// off, one tag per file of the bundle that exists. A path that is no bundle gets one tag to itself.
using System.Text;

namespace System.Web.Optimization
{
    internal static class TagRenderer
    {
        internal static IHtmlString Render(string format, string[] paths)
        {
            var sb = new StringBuilder();
            foreach (var path in paths)
            {
                var bundle = BundleTable.Bundles.GetBundleFor(path);
                if (bundle == null)
                {
                    sb.AppendFormat(format, HttpUtility.HtmlAttributeEncode(VirtualFiles.ToAbsolute(path))).Append("\r\n");
                }
                else if (BundleTable.EnableOptimizations)
                {
                    string url = VirtualFiles.ToAbsolute(bundle.Path) + "?v=" + VirtualFiles.Version(bundle);
                    sb.AppendFormat(format, HttpUtility.HtmlAttributeEncode(url)).Append("\r\n");
                }
                else
                {
                    foreach (var f in VirtualFiles.ExistingFiles(bundle))
                        sb.AppendFormat(format, HttpUtility.HtmlAttributeEncode(VirtualFiles.ToAbsolute(f.VirtualPath))).Append("\r\n");
                }
            }
            return new HtmlString(sb.ToString());
        }
    }

    public static class Scripts
    {
        public static IHtmlString Render(params string[] paths)
        {
            return TagRenderer.Render("<script src=\"{0}\"></script>", paths);
        }
    }

    public static class Styles
    {
        public static IHtmlString Render(params string[] paths)
        {
            return TagRenderer.Render("<link href=\"{0}\" rel=\"stylesheet\"/>", paths);
        }
    }
}
