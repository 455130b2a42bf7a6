/*
 * Checks the database layer through the running site. A new hospital and room get keys and read
 * back through the room grid's paged projection, and sign-in and a page's access check land on the
 * expected paths. NewHospital is shared with the other test classes to make a hospital by name and
 * return its key.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Re3ayaApp.Tests
{
    /// <summary>Re3ayaDB on PostgreSQL, as the routes and pages use it.</summary>
    public class DataLayerTests
    {
        internal static int NewHospital(Browser b, string name)
        {
            Assert.Equal("ok", (string)b.PostJson("/api/Hospital/Post", new { ID = 0, HospitalName = name, HospitalAddress = "Cairo" }));
            // Looks the new key up by its unique name. Single fails the test if the term matches
            // no hospital or several.
            return (int)b.GetJson("/api/HospitalRoom/GetHospitals?term=" + name).Single()["ID"];
        }

        [Fact]
        public void NewRowGetsItsKeyAndReadsBackThroughANavigationInAPagedProjection()
        {
            var b = Browser.Admin();
            var hospital = Browser.Unique("Hospital ");
            var id = NewHospital(b, hospital);
            Assert.True(id > 0);
            var room = Browser.Unique("Room ");
            Assert.Equal("ok", (string)b.PostJson("/api/HospitalRoom/Post", new { ID = 0, RoomNo = "1", RoomTitle = room, HospitalID = id, HospitalCareTypeID = 1 }));

            var page = b.GetJson("/api/HospitalRoom/GetAll?skip=0&take=10&requireTotalCount=true&filter="
                + System.Uri.EscapeDataString(new JArray("RoomTitle", "=", room).ToString()));
            Assert.Equal(1, (int)page["totalCount"]);
            Assert.Equal(hospital, (string)page["data"][0]["HospitalName"]);
            // The room has no beds yet, so the projected bed count is zero.
            Assert.Equal(0, (int)page["data"][0]["HospitalBeds"]);
        }

        [Fact]
        public void SignInAndThePageCheckUseTheDatabaseFunctions()
        {
            var b = new Browser();
            // With redirects followed, Path is the final request's path, so this is where sign-in
            // and the page request ended up.
            Assert.Equal("/Forms/Index", b.SignIn(Browser.AdminName, Browser.AdminPassword).Path);
            Assert.Equal("/Forms/HospitalManagement", b.Get("/Forms/HospitalManagement").Path);
        }
    }
}
