/*
 * Drives the Hospital api routes the way the page grids and forms call them, through a signed-in
 * admin Browser. One test reads a sorted, filtered and paged grid together with its total count.
 * The other checks that saving a second hospital under an existing name is refused with the
 * route's message.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Re3ayaApp.Tests
{
    /// <summary>The api routes as the pages' widgets call them.</summary>
    public class ApiTests
    {
        [Fact]
        public void GridRouteAppliesSortFilterPagingAndTotal()
        {
            var b = Browser.Admin();
            var prefix = Browser.Unique("Grid ");
            foreach (var s in new[] { "a", "b", "c" })
                DataLayerTests.NewHospital(b, prefix + s);

            // The filter is written in upper case: text compares as SQL Server did, ignoring case.
            var filter = new JArray("HospitalName", "contains", prefix.ToUpperInvariant()).ToString();
            var sort = new JArray(new JObject { ["selector"] = "HospitalName", ["desc"] = true }).ToString();
            // Three hospitals match the filter, and sorted descending they come out as c, b, a.
            // skip=1&take=1 therefore leaves only b, while totalCount still counts all three. The
            // filter and sort are JSON, so they are escaped before going into the query string.
            var page = b.GetJson("/api/Hospital/GetAll?skip=1&take=1&requireTotalCount=true&filter="
                + Uri.EscapeDataString(filter) + "&sort=" + Uri.EscapeDataString(sort));
            Assert.Equal(3, (int)page["totalCount"]);
            Assert.Single(page["data"]);
            Assert.Equal(prefix + "b", (string)page["data"][0]["HospitalName"]);
        }

        [Fact]
        public void WriteRouteRefusesADuplicateName()
        {
            var b = Browser.Admin();
            var name = Browser.Unique("Twice ");
            DataLayerTests.NewHospital(b, name);
            // The first post succeeded inside NewHospital. This second post with the same name
            // answers with the route's refusal text instead of "ok".
            Assert.Equal("اسم المستشفى مسجل من قبل", (string)b.PostJson("/api/Hospital/Post", new { ID = 0, HospitalName = name, HospitalAddress = "Cairo" }));
        }
    }
}
