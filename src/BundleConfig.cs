/*
 * Declares the site's shared CSS and JavaScript bundles: third-party plugin sheets and scripts,
 * the right-to-left theme, chart, grid and date-picker libraries, and the site's own scripts. Each
 * bundle is a virtual path that concatenates and minifies the listed files, and views pull in the
 * bundles they need by that path. Inside a script bundle, a file that extends a library is listed
 * after that library. jQuery sits in a bundle of its own, which the others rely on. Style sheets
 * that point at fonts or images by relative URL are given CssRewriteUrlTransform, so those URLs
 * still resolve when served from the bundle's virtual path.
 */
using System.Web;
using System.Web.Optimization;

namespace Re3ayaApp
{
    public static class BundleConfig
    {
        /// <summary>
        /// Only adds bundles to the given collection; views can then render any of them by its
        /// virtual path.
        /// </summary>
        public static void RegisterBundles(BundleCollection bundles)
        {
            // This is the same static switch the other registrations set. With it on, each bundle
            // goes out as one minified response even under debug compilation.
            BundleTable.EnableOptimizations = true;

            // The RTL Bootstrap build comes first so that plugin styles later in the bundle can
            // override it. Only Bootstrap (its glyph icons) and the font and icon sheets get
            // CssRewriteUrlTransform, because they reference font files by relative URL. Once these
            // sheets are served from ~/Content/css/public, those URLs would resolve against the
            // wrong folder unless they are rewritten.
            bundles.Add(new StyleBundle("~/Content/css/public")
                       .Include("~/assets/global/plugins/bootstrap/css/bootstrap-rtl.min.css",
                        new CssRewriteUrlTransform())
                       .Include("~/assets/global/plugins/bootstrap-switch/css/bootstrap-switch.min.css",
                     "~/assets/global/plugins/select2/css/select2.min.css", "~/assets/global/plugins/select2/css/select2-bootstrap.min.css",
                     "~/assets/global/plugins/jquery-multi-select/css/multi-select.css",
                     "~/assets/global/plugins/bootstrap-toastr/toastr.min.css", "~/assets/global/plugins/bootstrap-touchspin/bootstrap.touchspin.css")
                      .Include("~/assets/global/plugins/font-awesome/css/font-awesome.min.css",
                               new CssRewriteUrlTransform())
                       .Include("~/assets/global/plugins/simple-line-icons/simple-line-icons.min.css",
                        new CssRewriteUrlTransform())
                     .Include("~/assets-custom/fonts/icon/style.css",
                    new CssRewriteUrlTransform()));

            // Date, time, tree and editor widget styles. Only the jstree theme gets the URL
            // rewrite. The sheets in the second Include keep their url() references unchanged, so
            // a relative reference in them resolves against ~/Content/css/, the folder of this
            // bundle path.
            bundles.Add(new StyleBundle("~/Content/css/global")
                     .Include("~/assets/global/plugins/jstree/dist/themes/default/style.min.css",
                             new CssRewriteUrlTransform())
                     .Include("~/assets/global/plugins/clockface/css/clockface.css",

                             "~/assets/global/plugins/bootstrap-datepicker/css/bootstrap-datepicker3.min.css",
                 "~/assets/global/plugins/bootstrap-timepicker/css/bootstrap-timepicker.min.css",
                 "~/assets/global/plugins/bootstrap-daterangepicker/daterangepicker.min.css",
                 "~/assets/global/plugins/bootstrap-summernote/summernote.css",
                 "~/assets/global/plugins/bootstrap-datetimepicker/css/bootstrap-datetimepicker.min.css"));
            // Right-to-left theme sheets: components first, then plugin overrides, then the layout
            // and its light colour scheme. This way the layout and scheme rules come last and win
            // over earlier rules of equal specificity. There is no URL rewrite, so relative URLs
            // in these sheets resolve against ~/Content/css/.
            bundles.Add(new StyleBundle("~/Content/css/theme")
                     .Include("~/assets/global/css/components-md-rtl.min.css",
                     "~/assets/global/css/plugins-md-rtl.min.css",
                     "~/assets/layouts/layout4/css/layout-rtl.min.css",
                     "~/assets/layouts/layout4/css/themes/light-rtl.min.css"));


            // Inline-edit styles are kept out of the shared bundles, so only pages that render
            // ~/Content/css/editable load them. The matching scripts are in ~/bundles/editable
            // further down.
            bundles.Add(new StyleBundle("~/Content/css/editable")
.Include("~/assets/global/plugins/bootstrap-editable/bootstrap3-editable/css/bootstrap-editable.css",
        "~/assets/global/plugins/bootstrap-editable/inputs-ext/address/address.css"));

            // Kendo UI sheets: the common structural rules first, then the base theme, then the
            // Bootstrap theme and its mobile variant layered on top. The matching scripts are in
            // ~/bundles/KendoDateTimePiker.
            bundles.Add(new StyleBundle("~/Content/css/KendoUI")
    .Include("~/assets-custom/js/plugins/KendoUI/styles/kendo.common.min.css",
"~/assets-custom/js/plugins/KendoUI/styles/kendo.min.css",
"~/assets-custom/js/plugins/KendoUI/styles/kendo.bootstrap.min.css",
"~/assets-custom/js/plugins/KendoUI/styles/kendo.bootstrap.mobile.min.css"));

            // Styles for the widgets loaded by ~/bundles/Devexpress. A separate pairing with
            // another DevExtreme theme is registered as ~/Content/DevExtremeBundle.
            bundles.Add(new StyleBundle("~/Content/css/Devexpress")
.Include("~/Content/dx.common.css", "~/Content/dx.material.purple.light.css"));

            // Site-specific and grid-related styles. The first three sheets and the last one go in
            // without the rewrite. Every sheet between them, including custom.css and
            // purple-style.css, has its relative url() references rewritten against the folder the
            // sheet really sits in. That keeps the files they point at loading when served from
            // ~/Content/css/custom.
            bundles.Add(new StyleBundle("~/Content/css/custom")
                    .Include("~/assets-custom/js/plugins/sweetalert/dist/sweetalert.css",
                "~/assets-custom/bootstrap-fileinput/css/fileinput.min.css",
                "~/assets-custom/bootstrap-fileinput/css/fileinput-rtl.min.css")
                .Include("~/assets-custom/js/plugins/Fancybox/source/jquery.fancybox.css", new CssRewriteUrlTransform())
                .Include("~/assets-custom/js/plugins/DataTable/media/css/dataTables.bootstrap.css", new CssRewriteUrlTransform())
                .Include("~/assets-custom/js/plugins/DataTable/extensions/Buttons/css/buttons.dataTables.min.css", new CssRewriteUrlTransform())
            .Include("~/assets-custom/js/plugins/DataTable/extensions/ColVis/css/dataTables.colVis.min.css", new CssRewriteUrlTransform())
                .Include("~/assets-custom/js/plugins/DataTable/extensions/Responsive/css/responsive.dataTables.min.css", new CssRewriteUrlTransform())
                .Include("~/assets-custom/js/plugins/DataTable/extensions/Responsive/css/responsive.bootstrap.min.css", new CssRewriteUrlTransform())
                .Include("~/assets-custom/js/plugins/DataTable/extensions/Select/css/select.bootstrap.min.css", new CssRewriteUrlTransform())
                  .Include("~/assets-custom/css/custom.css", new CssRewriteUrlTransform())
                  .Include("~/assets-custom/css/purple-style.css", new CssRewriteUrlTransform())
                  .Include("~/assets-custom/owl-slider/owl.carousel.min.css", new CssRewriteUrlTransform())
                  .Include("~/assets-custom/owl-slider/owl.theme.default.min.css", new CssRewriteUrlTransform())
                  .Include("~/assets/global/plugins/icheck/skins/all.css", new CssRewriteUrlTransform())
                  .Include("~/assets-custom/plus/css/jquery.ez-plus.css"));

            // The bundle path sits in the same folder as Arabic.css, so relative URLs in the sheet
            // resolve exactly as they would unbundled, and no rewrite transform is needed.
            bundles.Add(new StyleBundle("~/assets-custom/css/Arabic")
                     .Include("~/assets-custom/css/Arabic.css"));

            // jQuery is kept on its own so a page can render it first. The public, plugin,
            // editable, repeater and SignalR bundles all contain scripts that extend jQuery and
            // need it loaded before them.
            bundles.Add(new ScriptBundle("~/bundles/jquery")
                     .Include("~/assets/global/plugins/jquery.min.js"));

            // Base layer after jQuery: root.js, jquery-migrate, Bootstrap's scripts, jQuery UI and
            // moment. The date-range and date-time pickers in ~/bundles/plugin build on Bootstrap
            // and moment, so this bundle has to be rendered before that one.
            bundles.Add(new ScriptBundle("~/bundles/public")
                     .Include("~/assets-custom/js/root.js",
                 "~/assets/global/plugins/jquery-migrate.min.js", "~/assets/global/plugins/bootstrap/js/bootstrap.min.js",
                     "~/assets/global/plugins/jquery-ui/jquery-ui.min.js", "~/assets/global/plugins/moment.min.js"));
            // Shared widget plugins. Each Arabic language file (datepicker, select2, fileinput,
            // validity) follows its library. The DataTables core and its Bootstrap styling come
            // before the Buttons, Responsive, ColVis, Select and Scroller extensions, because each
            // extension registers itself on objects the core defines; moving one above its library
            // breaks it at load time. jszip is what the HTML5 export buttons use to build
            // spreadsheet files.
            bundles.Add(new ScriptBundle("~/bundles/plugin")
             .Include(
                     "~/assets/global/plugins/jquery.blockui.min.js",
                     "~/assets/global/plugins/bootstrap-hover-dropdown/bootstrap-hover-dropdown.min.js",

                     "~/assets/global/plugins/jquery-slimscroll/jquery.slimscroll.min.js",
                             "~/assets/global/plugins/jquery.blockui.min.js",
                     "~/assets/global/plugins/bootstrap-datepicker/js/bootstrap-datepicker.min.js",
                     "~/assets/global/plugins/bootstrap-datepicker/locales/bootstrap-datepicker.ar.min.js",
                      "~/assets/global/plugins/bootstrap-timepicker/js/bootstrap-timepicker.min.js",

                     "~/assets/global/plugins/gmaps/gmaps.min.js",
                             "~/assets/global/plugins/clockface/js/clockface.js",
                     "~/assets/global/plugins/bootstrap-daterangepicker/daterangepicker.min.js",

                            "~/assets/global/plugins/bootstrap-datetimepicker/js/bootstrap-datetimepicker.min.js",
                "~/assets/global/plugins/fuelux/js/spinner.min.js",
                            "~/assets/global/plugins/bootstrap-touchspin/bootstrap.touchspin.min.js",
                            "~/assets/global/plugins/select2/js/select2.full.js",
                            "~/assets/global/plugins/select2/js/i18n/ar.js",
                            "~/assets-custom/js/plugins/select2Tab/select2-tab-fix.js",
                            "~/assets/global/plugins/jquery-multi-select/js/jquery.multi-select.js",
                      "~/assets/global/plugins/jquery-bootpag/jquery.bootpag.min.js",
            "~/assets/global/plugins/jstree/dist/jstree.min.js",
                     "~/assets/global/plugins/bootstrap-sweetalert/sweetalert.js",
                       "~/assets/global/plugins/bootstrap-switch/js/bootstrap-switch.min.js",

                           "~/assets/global/plugins/bootstrap-toastr/toastr.min.js",
                    "~/assets-custom/piexifjs/piexif.js",
                    "~/assets-custom/bootstrap-fileinput/js/fileinput.js",
                    "~/assets-custom/bootstrap-fileinput/js/locales/ar.js",
                    "~/assets-custom/js/plugins/sweetalert/dist/sweetalert.min.js",
                    "~/assets-custom/js/plugins/jquery-validity/js/jquery.validity.js",
                    "~/assets-custom/js/plugins/jquery-validity/js/jquery.validity.lang.ar.js",
                    "~/assets-custom/js/plugins/DataTable/media/js/jquery.dataTables.min.js",
                "~/assets-custom/js/plugins/DataTable/media/js/dataTables.bootstrap.js",
                "~/assets-custom/js/plugins/DataTable/extensions/Buttons/js/dataTables.buttons.js",
                "~/assets-custom/js/plugins/DataTable/extensions/Buttons/js/buttons.print.js",
                "~/assets-custom/js/plugins/DataTable/extensions/Buttons/js/buttons.bootstrap.js",
                "~/assets-custom/js/plugins/DataTable/extensions/Responsive/js/dataTables.responsive.min.js",
                "~/assets-custom/js/plugins/DataTable/extensions/ColVis/js/dataTables.colVis.min.js",
                "~/assets-custom/js/plugins/DataTable/extensions/Buttons/js/buttons.html5.js",
                "~/assets-custom/js/plugins/DataTable/extensions/Buttons/js/buttons.colVis.min.js",
                "~/assets-custom/js/plugins/DataTable/extensions/Select/js/dataTables.select.min.js",
                 "~/assets-custom/js/plugins/DataTable/extensions/Scroller/js/dataTables.scroller.min.js",
            "~/assets-custom/js/plugins/DataTable/Tools/jszip/dist/jszip.min.js",

                    "~/assets-custom/js/plugins/ajaxupload/js/ajaxupload-min.js",
                    "~/assets-custom/js/plugins/Fancybox/source/jquery.fancybox.js",
                    "~/assets-custom/js/plugins/Fancybox/source/jquery.mousewheel-3.0.6.pack.js",
                    "~/assets/global/plugins/bootstrap-summernote/summernote.min.js",
                    "~/assets-custom/plus/src/jquery.ez-plus.js",
                    "~/assets-custom/owl-slider/owl.carousel.min.js",
                    "~/assets/global/plugins/icheck/icheck.min.js"
             ));

            // The repeater plugin is in its own bundle, so pages opt in by rendering it after
            // jQuery.
            bundles.Add(new ScriptBundle("~/bundles/repeater")
.Include("~/assets-custom/js/plugins/jquery-repeater/jquery.repeater.js"));

            // Inline-edit scripts plus the address input type, which extends bootstrap-editable
            // and so must come after it.
            bundles.Add(new ScriptBundle("~/bundles/editable")
                     .Include("~/assets/global/plugins/bootstrap-editable/bootstrap3-editable/js/bootstrap-editable.js",
                            "~/assets/global/plugins/bootstrap-editable/inputs-ext/address/address.js"));

            // Theme layout scripts, with the general app.js ahead of the layout and quick-sidebar
            // scripts.
            bundles.Add(new ScriptBundle("~/bundles/app")
                     .Include("~/assets/global/scripts/app.js",
                             "~/assets/layouts/layout4/scripts/layout.min.js",
                             "~/assets/layouts/global/scripts/quick-sidebar.min.js"));
            // The site's own helper scripts. A new file in ~/assets-custom/js is not served until
            // it is listed here, unlike the app-* wildcard bundle below.
            bundles.Add(new ScriptBundle("~/bundles/custom")
                     .Include("~/assets-custom/js/components-date-time-pickers.js",
                                "~/assets-custom/js/date.min.js",
                                 "~/assets-custom/js/custom-form-tools.min.js",
                             "~/assets-custom/js/table-content.js",
                             "~/assets-custom/js/sidebar.js",
                                  "~/assets-custom/js/Custom-DataTable-ar.js",
                               "~/assets-custom/js/customFunctions.js",
                               "~/assets-custom/js/jsCustomPlugin.js",
                               "~/assets-custom/js/jsFramework.js",
                               "~/assets-custom/js/components-date-time-pickers.js",
                               "~/assets-custom/js/printThis.js",
                               "~/assets/pages/scripts/ui-sweetalert.min.js",
                             "~/Scripts/jsTranslate.js",
                             "~/Scripts/load-menu.js"));

            // The path prefix here is ~/Css, not the ~/Content/css used above, so views must use
            // it exactly as written.
            bundles.Add(new StyleBundle("~/Css/amcharts")
.Include("~/assets/global/plugins/amcharts/amcharts/plugins/export/export.css"));

            // amCharts 4 in load order: core, then charts and the two themes, then the export
            // dependencies (canvg, pdfmake, xlsx for image, PDF and spreadsheet output), with the
            // Arabic font file last.
            bundles.Add(new ScriptBundle("~/Script/amcharts")
                .Include(
                "~/assets-custom/amcharts4/core.js",
                "~/assets-custom/amcharts4/charts.js",
                "~/assets-custom/amcharts4/themes/dataviz.js",
                "~/assets-custom/amcharts4/themes/animated.js",
                "~/assets-custom/amcharts4/deps/canvg.js",
                "~/assets-custom/amcharts4/deps/pdfmake.js",
                "~/assets-custom/amcharts4/deps/xlsx.js",
                "~/assets-custom/amcharts4/fonts/cairo-arabic.js"
                    ));


            // Only the Kendo modules the pickers need, in dependency order: core, user events and
            // selection, calendar and popup, date input, then the date, time and date-time
            // pickers. The ar-EG culture comes last because it needs kendo.core loaded. Adding
            // another Kendo widget means adding its module, and any module it depends on, here.
            bundles.Add(new ScriptBundle("~/bundles/KendoDateTimePiker")
.Include("~/assets-custom/js/plugins/KendoUI/js/kendo.core.min.js",
"~/assets-custom/js/plugins/KendoUI/js/kendo.userevents.min.js",
"~/assets-custom/js/plugins/KendoUI/js/kendo.selectable.min.js",
"~/assets-custom/js/plugins/KendoUI/js/kendo.calendar.min.js",
"~/assets-custom/js/plugins/KendoUI/js/kendo.popup.min.js",
"~/assets-custom/js/plugins/KendoUI/js/kendo.dateinput.min.js",
"~/assets-custom/js/plugins/KendoUI/js/kendo.datepicker.min.js",
"~/assets-custom/js/plugins/KendoUI/js/kendo.timepicker.min.js",
"~/assets-custom/js/plugins/KendoUI/js/kendo.datetimepicker.min.js",
"~/assets-custom/js/plugins/KendoUI/js/cultures/kendo.culture.ar-EG.min.js"));


            // DevExtreme's full widget set, followed by its ASP.NET data and MVC helpers from
            // ~/Scripts, which build on dx.all.js and so must come after it.
            bundles.Add(new ScriptBundle("~/bundles/Devexpress")
.Include("~/Scripts/dx.all.js", "~/Scripts/dx.aspnet.data.js", "~/Scripts/dx.aspnet.mvc.js"));

            // The barcode library is kept in a bundle of its own, so only pages that render this
            // path load it.
            bundles.Add(new ScriptBundle("~/bundles/JsBarcode")
.Include("~/assets-custom/js/plugins/JsBarcode/JsBarcode.all.min.js"));

            bundles.Add(new ScriptBundle("~/bundles/Hotkey")
.Include("~/assets-custom/js/plugins/jqueryhotkey/keyboardShortcut.js"));

            // The wildcard takes every file directly in ~/Forms/js whose name starts with app-. A
            // new app- script joins this bundle without any change here; files in subfolders are
            // not included.
            bundles.Add(new ScriptBundle("~/bundles/js").Include("~/Forms/js/app-*"));
            // SignalR's jQuery client. The version is part of the file name, so moving to another
            // version means changing this path.
            bundles.Add(new ScriptBundle("~/bundles/notification")
               .Include("~/Scripts/jquery.signalR-2.4.2.min.js"));

        }

    }
}
