/*
 * Takes the DevExtreme bundle URL from the index page, turns &amp; back into &, fetches it and
 * checks that the script holds the Globalize and DevExpress code.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Re3ayaApp.Tests
{
    public class SiteTests
    {
        [Fact]
        public void LayoutBundlesAnswerWithTheScriptsTheyName()
        {
            var b = Browser.Admin();
            var page = b.Get("/Forms/Index");
            var src = Regex.Match(page.Html, "src=\"(/Scripts/DevExtremeBundle[^\"]*)\"").Groups[1].Value;
            Assert.NotEqual("", src);
            var js = b.Get(src.Replace("&amp;", "&")).Html;
            Assert.Contains("Globalize", js);
            Assert.Contains("DevExpress", js);
            Assert.Contains("DevExpress.data.AspNet", js);
        }
    }
}
