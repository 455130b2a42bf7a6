/*
 * Builds one DevExtreme script bundle and one style bundle. The CLDR loader and Globalize are
 * placed ahead of the widgets so DevExtreme can format numbers, currencies and dates through them.
 */
using System.Web;
using System.Web.Optimization;

namespace Re3ayaApp
{
    public class DevExtremeBundleConfig
    {
        public static void RegisterBundles(BundleCollection bundles)
        {
            var scriptBundle = new ScriptBundle("~/Scripts/DevExtremeBundle");
            var styleBundle = new StyleBundle("~/Content/DevExtremeBundle");

            // cldr.js and its event, supplemental and unresolved modules come first, because
            // Globalize reads its locale data through them.
            scriptBundle.Include("~/Scripts/cldr.js")
                .Include("~/Scripts/cldr/event.js")
                .Include("~/Scripts/cldr/supplemental.js")
                .Include("~/Scripts/cldr/unresolved.js");

            scriptBundle.Include("~/Scripts/globalize.js")
                .Include("~/Scripts/globalize/message.js")
                .Include("~/Scripts/globalize/number.js")
                .Include("~/Scripts/globalize/currency.js")
                .Include("~/Scripts/globalize/date.js");

            // The widgets and their ASP.NET helpers come last, after the localization libraries.
            scriptBundle.Include("~/Scripts/dx.all.js")
                .Include("~/Scripts/aspnet/dx.aspnet.data.js")
                .Include("~/Scripts/aspnet/dx.aspnet.mvc.js");


            styleBundle.Include("~/Content/dx.common.css")
                    .Include("~/Content/dx.light.compact.css");
            bundles.Add(scriptBundle);
            bundles.Add(styleBundle);
            // The flag is static and every registration sets it to true, so setting it after the
            // bundles are added changes nothing.
            BundleTable.EnableOptimizations = true;
        }
    }
}
