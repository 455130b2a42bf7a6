/*
 * Tests the hospital set-up routes through an admin Browser. It covers each list's add, rename and
 * delete cycle, edit forms reading back saved values, duplicate-name refusals, and equipment
 * states offered only where their flags allow. It also covers the bed, ventilator and oxygen-tank
 * logs, a user of one hospital being kept off another's rows, and the diagnosis tree. SetUpRoutes
 * holds the shared lookups: Rows filters a DevExtreme grid route by one field, Id takes the key of
 * the single matching row, and Ok asserts that a route answered "ok". Rows are named through
 * Browser.Unique, so lookups by name find only what the test made, even with earlier runs' rows in
 * the database.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Re3ayaApp.Tests
{
    /// <summary>Grid and row look-ups shared by the set-up and roster tests.</summary>
    internal static class SetUpRoutes
    {
        /// <summary>The rows of a DevExtreme grid route whose field equals the value.</summary>
        internal static JArray Rows(Browser b, string route, string field, object value) =>
            (JArray)b.GetJson(route + "?requireTotalCount=true&filter=" + Uri.EscapeDataString(new JArray(field, "=", value).ToString()))["data"];

        /// <summary>
        /// Single makes the lookup fail the test unless exactly one row matches, which the unique
        /// names give for rows a test made.
        /// </summary>
        internal static int Id(Browser b, string route, string field, object value) => (int)Rows(b, route, field, value).Single()["ID"];

        /// <summary>
        /// Write routes answer the string "ok" on success and a message otherwise, so a refusal
        /// fails the test showing its text.
        /// </summary>
        internal static void Ok(JToken answer) => Assert.Equal("ok", (string)answer);

        /// <summary>
        /// Saves a state with the three given flags and with HospitalCostAllowed set to true. The
        /// post answers only "ok", so the new key is then found by title.
        /// </summary>
        internal static int NewEquipmentState(Browser b, string title, bool bed, bool ventilator, bool usable)
        {
            Ok(b.PostJson("/api/HospitalEquipmentState/Post", new { ID = 0, Title = title, HospitalBedAllowed = bed, HospitalVentilatorAllowed = ventilator, HospitalUsingAllowed = usable, HospitalCostAllowed = true }));
            return Id(b, "/api/HospitalEquipmentState/GetAll", "Title", title);
        }

        /// <summary>
        /// Times are posted as HH:mm. The key is looked up by name across every hospital's shifts,
        /// so the name must be unique there for Single to hold.
        /// </summary>
        internal static int NewShift(Browser b, int hospital, string name, string from, string to)
        {
            Ok(b.PostJson("/api/HospitalShift/Post", new { ID = 0, HospitalID = hospital, Name = name, Prefix = "P", TimeFrom = from, TimeTo = to }));
            return Id(b, "/api/HospitalShift/GetHospitalShiftAll", "Name", name);
        }
    }

    /// <summary>Hospital set-up and look-up pages: their list, add, edit and delete routes, and the state logs.</summary>
    public class HospitalSetUpTests
    {
        static JToken Get(Browser b, string path) => b.GetJson(path);

        /// <summary>Walks one list page: add a row, find it in the grid, rename it, delete it.</summary>
        static void Walk(Browser b, string entity, string list, string field, Func<int, string, object> body, Action<int> delete)
        {
            // Adds a row with ID 0 and finds its new key by the unique name.
            var first = Browser.Unique(entity + " ");
            SetUpRoutes.Ok(b.PostJson("/api/" + entity + "/Post", body(0, first)));
            var id = SetUpRoutes.Id(b, list, field, first);

            var second = Browser.Unique(entity + " ");
            // Posting again with the found key renames that row rather than adding another. The
            // old name must be gone, and the new name must resolve to the same key.
            SetUpRoutes.Ok(b.PostJson("/api/" + entity + "/Post", body(id, second)));
            Assert.Empty(SetUpRoutes.Rows(b, list, field, first));
            Assert.Equal(id, SetUpRoutes.Id(b, list, field, second));

            // A null delete skips the last step, for lists that have no delete route.
            if (delete == null) return;
            delete(id);
            // After the delete, the renamed row must be gone from the grid.
            Assert.Empty(SetUpRoutes.Rows(b, list, field, second));
        }

        [Fact]
        public void EachSetUpListAddsRenamesAndDeletesARow()
        {
            var b = Browser.Admin();
            // This hospital is the parent of the rooms, shifts and tanks made in the walks below.
            var hospital = DataLayerTests.NewHospital(b, Browser.Unique("Set-up hospital "));
            // Most delete routes take a posted {ID} body and answer "ok". The equipment-state list
            // deletes by GET with the key in the path, so it gets its own lambda below.
            Func<string, Action<int>> byPost = route => id => SetUpRoutes.Ok(b.PostJson(route, new { ID = id }));

            Walk(b, "Hospital", "/api/Hospital/GetAll", "HospitalName",
                (id, t) => new { ID = id, HospitalName = t, HospitalAddress = "Giza", Latitude = "30.1", Longitude = "31.2" }, byPost("/api/Hospital/Delete"));
            // After a care type is deleted, the room form's care-type list must not offer it
            // either.
            Walk(b, "HospitalCareType", "/api/HospitalCareType/GetAll", "Title", (id, t) => new { ID = id, Title = t }, id =>
                { byPost("/api/HospitalCareType/Delete")(id); Assert.DoesNotContain(Get(b, "/api/HospitalRoom/GetHospitalCareType"), x => (int)x["ID"] == id); });
            Walk(b, "HospitalRoom", "/api/HospitalRoom/GetAll", "RoomTitle",
                (id, t) => new { ID = id, RoomNo = "7", RoomTitle = t, HospitalID = hospital, HospitalCareTypeID = 1 }, byPost("/api/HospitalRoom/Delete"));
            Walk(b, "OutingReason", "/api/OutingReason/GetAll", "ReasonTitle",
                (id, t) => new { ID = id, ReasonTitle = t, ICUAllowed = true, ReceptionAllowed = false }, byPost("/api/OutingReason/Delete"));
            Walk(b, "RelativeType", "/api/RelativeType/GetAll", "Title", (id, t) => new { ID = id, Title = t }, byPost("/api/RelativeType/Delete"));
            Walk(b, "HospitalEquipmentState", "/api/HospitalEquipmentState/GetAll", "Title",
                (id, t) => new { ID = id, Title = t, HospitalBedAllowed = true }, id => SetUpRoutes.Ok(Get(b, "/api/HospitalEquipmentState/Delete/" + id)));
            Walk(b, "HospitalShift", "/api/HospitalShift/GetHospitalShiftAll", "Name",
                (id, t) => new { ID = id, HospitalID = hospital, Name = t, Prefix = "M", TimeFrom = "08:00", TimeTo = "14:00" }, byPost("/api/HospitalShift/Delete"));
            Walk(b, "OxygenTank", "/api/OxygenTank/GetHospitalOxygenTankAll", "OxygenTankTitle",
                (id, t) => new { ID = id, HospitalID = hospital, OxygenTankTitle = t, OxygenTankTypeID = 1, OxygenMinCapacity = 10.0, OxygenMaxCapacity = 100.0 }, byPost("/api/OxygenTank/Delete"));
            // Patient states have no delete route.
            Walk(b, "PatientState", "/api/PatientState/GetAll", "Title", (id, t) => new { ID = id, Title = t, IsReceptionState = true, IsIntensiveCareState = false }, null);
        }

        [Fact]
        public void EditFormsReadBackWhatWasSaved()
        {
            var b = Browser.Admin();
            var hospitalName = Browser.Unique("Edit hospital ");
            var hospital = DataLayerTests.NewHospital(b, hospitalName);
            // Re-posts the hospital under its own key with a new address and coordinates. Latitude
            // and longitude go in as strings and come back as the same strings.
            SetUpRoutes.Ok(b.PostJson("/api/Hospital/Post", new { ID = hospital, HospitalName = hospitalName, HospitalAddress = "Alex", Latitude = "29.9", Longitude = "31.1" }));
            var h = Get(b, "/api/Hospital/GetByID/" + hospital);
            Assert.Equal(("Alex", "29.9", "31.1"), ((string)h["HospitalAddress"], (string)h["Latitude"], (string)h["Longitude"]));

            var room = Browser.Unique("Edit room ");
            SetUpRoutes.Ok(b.PostJson("/api/HospitalRoom/Post", new { ID = 0, RoomNo = "1", RoomTitle = room, HospitalID = hospital, HospitalCareTypeID = 1 }));
            var roomId = SetUpRoutes.Id(b, "/api/HospitalRoom/GetAll", "RoomTitle", room);
            // RoomNo and care type change. HospitalName in the read-back comes from the room's
            // hospital, not from the posted body.
            SetUpRoutes.Ok(b.PostJson("/api/HospitalRoom/Post", new { ID = roomId, RoomNo = "2", RoomTitle = room, HospitalID = hospital, HospitalCareTypeID = 2 }));
            var r = Get(b, "/api/HospitalRoom/GetByID/" + roomId);
            Assert.Equal(("2", 2, hospitalName), ((string)r["RoomNo"], (int)r["HospitalCareTypeID"], (string)r["HospitalName"]));

            var reason = Browser.Unique("Edit reason ");
            SetUpRoutes.Ok(b.PostJson("/api/OutingReason/Post", new { ID = 0, ReasonTitle = reason, ICUAllowed = false, ReceptionAllowed = true }));
            var reasonId = SetUpRoutes.Id(b, "/api/OutingReason/GetAll", "ReasonTitle", reason);
            // Both flags are flipped on edit, and GetbyID must return the new values.
            SetUpRoutes.Ok(b.PostJson("/api/OutingReason/Post", new { ID = reasonId, ReasonTitle = reason, ICUAllowed = true, ReceptionAllowed = false }));
            var o = Get(b, "/api/OutingReason/GetbyID/" + reasonId);
            Assert.Equal((true, false), ((bool)o["ICUAllowed"], (bool)o["ReceptionAllowed"]));

            // A night shift from 20:00 to 08:00 is saved as given. GetByID returns the times with
            // seconds, as HH:mm:ss.
            var shift = SetUpRoutes.NewShift(b, hospital, Browser.Unique("Edit shift "), "20:00", "08:00");
            var s = Get(b, "/api/HospitalShift/GetByID/" + shift);
            Assert.Equal(("20:00:00", "08:00:00", hospital), ((string)s["TimeFrom"], (string)s["TimeTo"], (int)s["HospitalID"]));

            var tank = Browser.Unique("Edit tank ");
            SetUpRoutes.Ok(b.PostJson("/api/OxygenTank/Post", new { ID = 0, HospitalID = hospital, OxygenTankTitle = tank, OxygenTankTypeID = 1, OxygenMinCapacity = 10.0, OxygenMaxCapacity = 100.0 }));
            var tankId = SetUpRoutes.Id(b, "/api/OxygenTank/GetHospitalOxygenTankAll", "OxygenTankTitle", tank);
            // The edit changes the tank type and both capacities, and the read-back compares them
            // as doubles.
            SetUpRoutes.Ok(b.PostJson("/api/OxygenTank/Post", new { ID = tankId, HospitalID = hospital, OxygenTankTitle = tank, OxygenTankTypeID = 2, OxygenMinCapacity = 20.0, OxygenMaxCapacity = 200.0 }));
            var t = Get(b, "/api/OxygenTank/GetByID/" + tankId);
            Assert.Equal((2, 20.0, 200.0), ((int)t["OxygenTankTypeID"], (double)t["OxygenMinCapacity"], (double)t["OxygenMaxCapacity"]));
        }

        [Fact]
        public void SetUpListsRefuseASecondRowOfTheSameName()
        {
            var b = Browser.Admin();
            // Two hospitals are made so the test can show that shift and tank names are unique
            // only within a hospital.
            var hospital = DataLayerTests.NewHospital(b, Browser.Unique("Twice hospital "));
            var other = DataLayerTests.NewHospital(b, Browser.Unique("Twice other "));
            // Most set-up lists answer with this text for a duplicate; patient states answer in
            // English instead.
            const string exists = "موجود من قبل";

            var careType = Browser.Unique("Twice care ");
            SetUpRoutes.Ok(b.PostJson("/api/HospitalCareType/Post", new { ID = 0, Title = careType }));
            // Names compare as SQL Server did, ignoring case.
            Assert.Equal(exists, (string)b.PostJson("/api/HospitalCareType/Post", new { ID = 0, Title = careType.ToUpperInvariant() }));

            var room = Browser.Unique("Twice room ");
            SetUpRoutes.Ok(b.PostJson("/api/HospitalRoom/Post", new { ID = 0, RoomNo = "3", RoomTitle = room, HospitalID = hospital, HospitalCareTypeID = 1 }));
            // The same title and number in the same hospital is refused. The next post, with
            // RoomNo 4, is accepted, so a duplicate room needs both the same title and the same
            // number.
            Assert.Equal(exists, (string)b.PostJson("/api/HospitalRoom/Post", new { ID = 0, RoomNo = "3", RoomTitle = room, HospitalID = hospital, HospitalCareTypeID = 1 }));
            SetUpRoutes.Ok(b.PostJson("/api/HospitalRoom/Post", new { ID = 0, RoomNo = "4", RoomTitle = room, HospitalID = hospital, HospitalCareTypeID = 1 }));

            var state = Browser.Unique("Twice state ");
            SetUpRoutes.NewEquipmentState(b, state, true, false, true);
            // The duplicate title is refused even though the second post sends fewer flags.
            Assert.Equal(exists, (string)b.PostJson("/api/HospitalEquipmentState/Post", new { ID = 0, Title = state, HospitalBedAllowed = true }));

            var shift = Browser.Unique("Twice shift ");
            SetUpRoutes.NewShift(b, hospital, shift, "08:00", "14:00");
            // A second shift of the same name in the same hospital is refused even with other
            // times. In the other hospital, the same name is accepted.
            Assert.Equal(exists, (string)b.PostJson("/api/HospitalShift/Post", new { ID = 0, HospitalID = hospital, Name = shift, Prefix = "P", TimeFrom = "09:00", TimeTo = "15:00" }));
            SetUpRoutes.NewShift(b, other, shift + "x", "08:00", "14:00");
            SetUpRoutes.Ok(b.PostJson("/api/HospitalShift/Post", new { ID = 0, HospitalID = other, Name = shift, Prefix = "P", TimeFrom = "08:00", TimeTo = "14:00" }));

            var tank = Browser.Unique("Twice tank ");
            // Builds an identical tank body for any hospital, so the only change between the posts
            // below is the hospital.
            object Tank(int h) => new { ID = 0, HospitalID = h, OxygenTankTitle = tank, OxygenTankTypeID = 1, OxygenMinCapacity = 10.0, OxygenMaxCapacity = 100.0 };
            SetUpRoutes.Ok(b.PostJson("/api/OxygenTank/Post", Tank(hospital)));
            // The same title is refused in the same hospital and accepted in the other.
            Assert.Equal(exists, (string)b.PostJson("/api/OxygenTank/Post", Tank(hospital)));
            SetUpRoutes.Ok(b.PostJson("/api/OxygenTank/Post", Tank(other)));

            var patientState = Browser.Unique("Twice patient state ");
            SetUpRoutes.Ok(b.PostJson("/api/PatientState/Post", new { ID = 0, Title = patientState, IsReceptionState = true }));
            // Patient states refuse a duplicate title even with a different IsReceptionState,
            // answering with their own English message.
            Assert.Equal("This state is already exists", (string)b.PostJson("/api/PatientState/Post", new { ID = 0, Title = patientState, IsReceptionState = false }));
        }

        [Fact]
        public void EquipmentStateKeepsItsFlagsAndIsOfferedOnlyWhereItIsAllowed()
        {
            var b = Browser.Admin();
            var bedOnly = Browser.Unique("Bed only ");
            var ventOnly = Browser.Unique("Vent only ");
            var bedId = SetUpRoutes.NewEquipmentState(b, bedOnly, true, false, true);
            // bedOnly is allowed for beds and usable; ventOnly is allowed for ventilators and not
            // usable.
            var ventId = SetUpRoutes.NewEquipmentState(b, ventOnly, false, true, false);

            var row = SetUpRoutes.Rows(b, "/api/HospitalEquipmentState/GetAll", "Title", bedOnly).Single();
            // NewEquipmentState sets HospitalCostAllowed to true, and the grid must return both
            // flags as saved.
            Assert.True((bool)row["HospitalUsingAllowed"] && (bool)row["HospitalCostAllowed"]);
            Assert.False((bool)Get(b, "/api/HospitalEquipmentState/GetbyID/" + ventId)["HospitalUsingAllowed"]);

            // Returns the keys a look-up route offers for a search term. The unique title narrows
            // the result to the one state made here.
            Func<string, string, int[]> offered = (route, term) => Get(b, route + "?term=" + Uri.EscapeDataString(term)).Select(x => (int)x["ID"]).ToArray();
            // Each look-up offers a state only when its bed or ventilator flag allows it.
            Assert.Equal(new[] { bedId }, offered("/api/HospitalBed/HospitalEquipmentStates", bedOnly));
            Assert.Empty(offered("/api/HospitalBed/HospitalEquipmentStates", ventOnly));
            Assert.Equal(new[] { ventId }, offered("/api/HospitalVentilatorState/HospitalEquipmentStates", ventOnly));
            Assert.Empty(offered("/api/HospitalVentilatorState/HospitalEquipmentStates", bedOnly));

            // Switching the bed state over to ventilator-only removes it from the bed look-up at
            // once.
            SetUpRoutes.Ok(b.PostJson("/api/HospitalEquipmentState/Post", new { ID = bedId, Title = bedOnly, HospitalBedAllowed = false, HospitalVentilatorAllowed = true, HospitalUsingAllowed = true }));
            Assert.Empty(offered("/api/HospitalBed/HospitalEquipmentStates", bedOnly));
            // DeleteHospitalEquipmentState takes a posted {ID}, unlike the GET delete used in the
            // walk. It also removes the state from the ventilator look-up.
            SetUpRoutes.Ok(b.PostJson("/api/HospitalEquipmentState/DeleteHospitalEquipmentState", new { ID = ventId }));
            Assert.Empty(offered("/api/HospitalVentilatorState/HospitalEquipmentStates", ventOnly));
        }

        [Fact]
        public void BedStateChangesAreLoggedAndTheLatestIsShown()
        {
            var b = Browser.Admin();
            var hospitalName = Browser.Unique("Bed hospital ");
            var hospital = DataLayerTests.NewHospital(b, hospitalName);
            var room = Browser.Unique("Bed room ");
            SetUpRoutes.Ok(b.PostJson("/api/HospitalRoom/Post", new { ID = 0, RoomNo = "9", RoomTitle = room, HospitalID = hospital, HospitalCareTypeID = 1 }));
            // The room picker names each room as hospital - number - title. The search may match
            // more than one room, so the row is chosen by that full name.
            var roomId = (int)Get(b, "/api/HospitalBed/GetHospitalRooms?term=" + Uri.EscapeDataString(room)).Single(x => (string)x["Name"] == hospitalName + " - 9 - " + room)["ID"];
            var ready = Browser.Unique("Ready ");
            var broken = Browser.Unique("Broken ");
            var readyId = SetUpRoutes.NewEquipmentState(b, ready, true, false, true);
            // ready is usable and broken is not. Both are allowed for beds.
            var brokenId = SetUpRoutes.NewEquipmentState(b, broken, true, false, false);

            var bedNo = Browser.Unique("B");
            // HospitalCareTypeList is a comma-separated list of care-type keys. The initial state
            // given here is the first entry of the bed's state log.
            SetUpRoutes.Ok(b.PostJson("/api/HospitalBed/Post", new { ID = 0, BedNo = bedNo, HospitalRoomID = roomId, HospitalCareTypeList = "1,2", HospitalEquipmentStateID = readyId }));
            var bed = SetUpRoutes.Rows(b, "/api/HospitalBed/GetAll", "BedNo", bedNo).Single();
            var bedId = (int)bed["ID"];
            // Title is the bed's current state title. RoomTitle and HospitalName come from the
            // bed's room.
            Assert.Equal((ready, room, hospitalName), ((string)bed["Title"], (string)bed["RoomTitle"], (string)bed["HospitalName"]));
            // The room's bed count rises to 1 with the new bed.
            Assert.Equal(1, (int)SetUpRoutes.Rows(b, "/api/HospitalRoom/GetAll", "RoomTitle", room).Single()["HospitalBeds"]);

            // The edit sends no state. The state is changed below through ChangeState and
            // PostHospitalBedState.
            SetUpRoutes.Ok(b.PostJson("/api/HospitalBed/Post", new { ID = bedId, BedNo = bedNo + "x", HospitalRoomID = roomId, HospitalCareTypeList = "3" }));
            var edit = Get(b, "/api/HospitalBed/GetAllHospitalBedByID/" + bedId);
            Assert.Equal((bedNo + "x", roomId, "3"), ((string)edit["BedNo"], (int)edit["HospitalRoomID"], (string)edit["HospitalCareTypeList"]));

            // A state that is not usable also asks for maintenance (a notification); the answer is still "ok".
            SetUpRoutes.Ok(b.PostJson("/api/HospitalBed/ChangeState", new { ID = bedId, HospitalEquipmentStateID = brokenId }));
            // After ChangeState, the grid's current title is the broken state.
            Assert.Equal(broken, (string)SetUpRoutes.Rows(b, "/api/HospitalBed/GetAll", "ID", bedId).Single()["Title"]);
            // PostHospitalBedState logs a change with a remark and a cost, and it also sets the
            // bed's current state.
            SetUpRoutes.Ok(b.PostJson("/api/HospitalBed/PostHospitalBedState", new { HospitalBedID = bedId, HospitalEquipmentStateID = readyId, HospitalBedStateRemark = "fixed", HospitalEquipmentCost = 150 }));
            Assert.Equal(ready, (string)SetUpRoutes.Rows(b, "/api/HospitalBed/GetAll", "ID", bedId).Single()["Title"]);

            var history = Get(b, "/api/HospitalBed/GetHospitalBedStateHistoryByID/" + bedId).OrderBy(x => (DateTime)x["InsertionDate"]).Select(x => (string)x["Title"]);
            // Ordered by insertion time, the log holds the initial state, the ChangeState and the
            // posted state: ready, broken, ready.
            Assert.Equal(new[] { ready, broken, ready }, history);

            SetUpRoutes.Ok(b.PostJson("/api/HospitalBed/Delete", new { ID = bedId }));
            Assert.Empty(SetUpRoutes.Rows(b, "/api/HospitalBed/GetAll", "ID", bedId));
            // Deleting the bed brings the room's bed count back to 0.
            Assert.Equal(0, (int)SetUpRoutes.Rows(b, "/api/HospitalRoom/GetAll", "RoomTitle", room).Single()["HospitalBeds"]);
        }

        [Fact]
        public void VentilatorStateChangesAreLoggedWithTheirHistory()
        {
            var b = Browser.Admin();
            var hospital = DataLayerTests.NewHospital(b, Browser.Unique("Vent hospital "));
            var working = Browser.Unique("Working ");
            var repair = Browser.Unique("Repair ");
            // working is usable and repair is not. Both are allowed only for ventilators.
            var workingId = SetUpRoutes.NewEquipmentState(b, working, false, true, true);
            var repairId = SetUpRoutes.NewEquipmentState(b, repair, false, true, false);

            var serial = Browser.Unique("SN");
            SetUpRoutes.Ok(b.PostJson("/api/HospitalVentilator/Post", new { ID = 0, HospitalID = hospital, VentilatorNo = "V1", VentilatorSerialNo = serial, HospitalEquipmentStateID = workingId }));
            var id = SetUpRoutes.Id(b, "/api/HospitalVentilator/GetAll", "VentilatorSerialNo", serial);
            // Reads the ventilator's current state title from the grid on each call, so it
            // reflects the latest change.
            Func<string> current = () => (string)SetUpRoutes.Rows(b, "/api/HospitalVentilator/GetAll", "ID", id).Single()["Title"];
            Assert.Equal(working, current());
            // The ventilator picker names each ventilator as VentilatorNo-VentilatorSerialNo.
            Assert.Equal("V1-" + serial, (string)Get(b, "/api/HospitalVentilatorState/HospitalVentilators?term=" + serial).Single()["Name"]);

            SetUpRoutes.Ok(b.PostJson("/api/HospitalVentilator/ChangeState", new { ID = id, HospitalEquipmentStateID = repairId }));
            Assert.Equal(repair, current());
            SetUpRoutes.Ok(b.PostJson("/api/HospitalVentilatorState/Post", new { HospitalVentilatorID = id, HospitalEquipmentStateID = workingId, HospitalVentilatorRemarks = "valve replaced", HospitalEquipmentCost = 300 }));
            Assert.Equal(working, current());
            var logged = SetUpRoutes.Rows(b, "/api/HospitalVentilatorState/GetAll", "VentilatorSerialNo", serial);
            // Three log rows exist for this serial: the initial state, the ChangeState, and the
            // posted state with its remark.
            Assert.Equal(3, logged.Count);
            var last = logged.Single(x => (string)x["HospitalVentilatorStateRemark"] == "valve replaced");

            // A deleted log row leaves the history.
            SetUpRoutes.Ok(b.PostJson("/api/HospitalVentilatorState/Delete", new { ID = (int)last["ID"] }));
            // With the last log row deleted, the history is working then repair. The current state
            // falls back to repair, both in the grid title and in HospitalVentilatorStatesID.
            Assert.Equal(new[] { working, repair }, Get(b, "/api/HospitalVentilator/GetHospitalVentilatorStateHistoryByID/" + id).OrderBy(x => (DateTime)x["InsertionDate"]).Select(x => (string)x["Title"]));
            Assert.Equal(repair, current());
            Assert.Equal(repairId, (int)Get(b, "/api/HospitalVentilator/GetHospitalVentilatorByID/" + id)["HospitalVentilatorStatesID"]);

            // The edit sends no state and only changes VentilatorNo to V2.
            SetUpRoutes.Ok(b.PostJson("/api/HospitalVentilator/Post", new { ID = id, HospitalID = hospital, VentilatorNo = "V2", VentilatorSerialNo = serial }));
            Assert.Equal("V2", (string)Get(b, "/api/HospitalVentilator/GetHospitalVentilatorByID/" + id)["VentilatorNo"]);
            SetUpRoutes.Ok(b.PostJson("/api/HospitalVentilator/Delete", new { ID = id }));
            Assert.Empty(SetUpRoutes.Rows(b, "/api/HospitalVentilator/GetAll", "ID", id));
        }

        [Fact]
        public void OxygenReadingsGiveTheConsumptionRateAndTheLastReading()
        {
            var b = Browser.Admin();
            var hospital = DataLayerTests.NewHospital(b, Browser.Unique("Oxygen hospital "));
            var title = Browser.Unique("Tank ");
            // The minimum of 100 is what the 50 reading at the end falls below.
            SetUpRoutes.Ok(b.PostJson("/api/OxygenTank/Post", new { ID = 0, HospitalID = hospital, OxygenTankTitle = title, OxygenTankTypeID = 1, OxygenMinCapacity = 100.0, OxygenMaxCapacity = 1000.0 }));
            var tank = SetUpRoutes.Id(b, "/api/OxygenTank/GetHospitalOxygenTankAll", "OxygenTankTitle", title);
            // Fetched anew on every call, so a tuple that calls it twice makes two requests.
            Func<JToken> last = () => Get(b, "/api/OxygenTankRate/GetOxygenTankLastRateByTankID/" + tank);
            Action<double> read = v => SetUpRoutes.Ok(b.PostJson("/api/OxygenTankRate/Post", new { ID = 0, HospitalOxygenTankID = tank, OxygenReadingValue = v }));

            read(800);
            // The first reading has nothing to compare with, and the rate comes back as 1.0.
            Assert.Equal((800.0, 1.0), ((double)last()["OxygenReadingValue"], (double)last()["OxygenRatio"]));
            read(700);                                   // consumption: (800 - 700) / minutes since the first reading
            var falling = (double)last()["OxygenRatio"];
            // Only a lower bound is checked, because the value depends on the minutes between the
            // two readings.
            Assert.True(falling > 1, "rate " + falling);
            read(900);                                   // a refill keeps the last rate
            Assert.Equal((900.0, falling), ((double)last()["OxygenReadingValue"], (double)last()["OxygenRatio"]));

            // The hospital's tank list shows the latest reading as LastReadingValue.
            var all = SetUpRoutes.Rows(b, "/api/OxygenTankRate/GetHospitalOxygenTankLastRateAll", "OxygenTankTitle", title).Single();
            Assert.Equal(900.0, (double)all["LastReadingValue"]);
            var rates = (JArray)Get(b, "/api/OxygenTankRate/GetHospitalOxygenTankRateListByTankID/" + tank + "?requireTotalCount=true")["data"];
            // The per-tank list comes newest first: 900, then 700, then 800.
            Assert.Equal(new[] { 900.0, 700.0, 800.0 }, rates.Select(x => (double)x["OxygenReadingValue"]));

            // rates[0] is the newest reading, 900, so deleting it makes 700 the last reading
            // again.
            SetUpRoutes.Ok(b.PostJson("/api/OxygenTankRate/Delete", new { ID = (int)rates[0]["ID"] }));
            Assert.Equal(700.0, (double)last()["OxygenReadingValue"]);
            read(50);                                    // at or below the minimum: also the critical-volume notification
            Assert.Equal(50.0, (double)last()["OxygenReadingValue"]);
        }

        [Fact]
        public void UserOfOneHospitalChangesNoRowOfAnother()
        {
            var b = Browser.Admin();
            var ownName = Browser.Unique("Own hospital ");
            var own = DataLayerTests.NewHospital(b, ownName);
            var other = DataLayerTests.NewHospital(b, Browser.Unique("Other hospital "));
            // This one state is allowed for beds and ventilators and is usable, so it can be given
            // to both kinds of row below.
            var state = SetUpRoutes.NewEquipmentState(b, Browser.Unique("In use "), true, true, true);
            var room = Browser.Unique("Other room ");
            SetUpRoutes.Ok(b.PostJson("/api/HospitalRoom/Post", new { ID = 0, RoomNo = "1", RoomTitle = room, HospitalID = other, HospitalCareTypeID = 1 }));
            var roomId = SetUpRoutes.Id(b, "/api/HospitalRoom/GetAll", "RoomTitle", room);
            var bedNo = Browser.Unique("B");
            SetUpRoutes.Ok(b.PostJson("/api/HospitalBed/Post", new { ID = 0, BedNo = bedNo, HospitalRoomID = roomId, HospitalCareTypeList = "1", HospitalEquipmentStateID = state }));
            var bed = SetUpRoutes.Id(b, "/api/HospitalBed/GetAll", "BedNo", bedNo);
            var serial = Browser.Unique("SN");
            SetUpRoutes.Ok(b.PostJson("/api/HospitalVentilator/Post", new { ID = 0, HospitalID = other, VentilatorNo = "V1", VentilatorSerialNo = serial, HospitalEquipmentStateID = state }));
            var ventilator = SetUpRoutes.Id(b, "/api/HospitalVentilator/GetAll", "VentilatorSerialNo", serial);
            var tankTitle = Browser.Unique("Tank ");
            SetUpRoutes.Ok(b.PostJson("/api/OxygenTank/Post", new { ID = 0, HospitalID = other, OxygenTankTitle = tankTitle, OxygenTankTypeID = 1, OxygenMinCapacity = 10.0, OxygenMaxCapacity = 100.0 }));
            var tank = SetUpRoutes.Id(b, "/api/OxygenTank/GetHospitalOxygenTankAll", "OxygenTankTitle", tankTitle);
            var shiftName = Browser.Unique("Shift ");
            var shift = SetUpRoutes.NewShift(b, other, shiftName, "08:00", "14:00");

            // m is a Hospital Manager of the own hospital, and every row made above belongs to the
            // other hospital.
            var m = Browser.As(b.NewUser("Hospital Manager", own));
            // Each write must fail with 404, which PostJson raises as an exception carrying the
            // status. Assert.Throws fails the test if the route succeeds.
            Action<string, object> refused = (route, body) => Assert.Contains("answered 404", Assert.Throws<Exception>(() => m.PostJson(route, body)).Message);
            refused("/api/HospitalBed/Delete", new { ID = bed });
            refused("/api/HospitalBed/Post", new { ID = bed, BedNo = "x", HospitalRoomID = roomId, HospitalCareTypeList = "2" });
            refused("/api/HospitalBed/ChangeState", new { ID = bed, HospitalEquipmentStateID = state });
            refused("/api/HospitalVentilator/Delete", new { ID = ventilator });
            // Naming its own hospital in the body still does not let m edit the other hospital's
            // ventilator.
            refused("/api/HospitalVentilator/Post", new { ID = ventilator, HospitalID = own, VentilatorNo = "x", VentilatorSerialNo = serial });
            refused("/api/HospitalVentilator/ChangeState", new { ID = ventilator, HospitalEquipmentStateID = state });
            refused("/api/OxygenTank/Delete", new { ID = tank });
            refused("/api/OxygenTank/Post", new { ID = tank, HospitalID = other, OxygenTankTitle = "x", OxygenTankTypeID = 2, OxygenMinCapacity = 1.0, OxygenMaxCapacity = 2.0 });
            refused("/api/HospitalShift/Delete", new { ID = shift });
            refused("/api/HospitalShift/Post", new { ID = shift, HospitalID = other, Name = "x", Prefix = "x", TimeFrom = "01:00", TimeTo = "02:00" });
            // Read back with the admin browser: none of the refused writes changed a bed number,
            // ventilator number, tank title or shift name.
            Assert.Equal(bedNo, (string)SetUpRoutes.Rows(b, "/api/HospitalBed/GetAll", "ID", bed).Single()["BedNo"]);
            Assert.Equal("V1", (string)SetUpRoutes.Rows(b, "/api/HospitalVentilator/GetAll", "ID", ventilator).Single()["VentilatorNo"]);
            Assert.Equal(tankTitle, (string)Get(b, "/api/OxygenTank/GetByID/" + tank)["OxygenTankTitle"]);
            Assert.Equal(shiftName, (string)Get(b, "/api/HospitalShift/GetByID/" + shift)["Name"]);

            // What the user adds belongs to the user's own hospital, whichever hospital the form named.
            var mine = Browser.Unique("Own room ");
            SetUpRoutes.Ok(m.PostJson("/api/HospitalRoom/Post", new { ID = 0, RoomNo = "2", RoomTitle = mine, HospitalID = other, HospitalCareTypeID = 1 }));
            // The admin's grid shows the new room under m's own hospital, not the other one named
            // in the body.
            Assert.Equal(ownName, (string)SetUpRoutes.Rows(b, "/api/HospitalRoom/GetAll", "RoomTitle", mine).Single()["HospitalName"]);
        }

        [Fact]
        public void DiagnosisTreeKeepsChildrenUnderTheirParent()
        {
            var b = Browser.Admin();
            var parent = Browser.Unique("Diagnosis ");
            var child = Browser.Unique("Sub diagnosis ");
            // Reads the whole tree on each call and picks the node by its text, returning null
            // once it is gone.
            Func<string, JToken> node = text => Get(b, "/api/Diagnose/BindDiagnoseTree").SingleOrDefault(x => (string)x["Text"] == text);

            SetUpRoutes.Ok(b.PostJson("/api/Diagnose/Post", new { ID = 0, ParentID = (int?)null, DiagnoseTitle = parent }));
            var parentId = (int)node(parent)["ID"];
            // A top-level diagnosis has Parent "#". A child has its parent's key as a string.
            Assert.Equal("#", (string)node(parent)["Parent"]);
            SetUpRoutes.Ok(b.PostJson("/api/Diagnose/Post", new { ID = 0, ParentID = parentId, DiagnoseTitle = child }));
            var childId = (int)node(child)["ID"];
            Assert.Equal(parentId.ToString(), (string)node(child)["Parent"]);

            SetUpRoutes.Ok(b.PostJson("/api/Diagnose/Post", new { ID = childId, ParentID = parentId, DiagnoseTitle = child + " renamed" }));
            // Renaming through Post with the child's key keeps that key.
            Assert.Equal(childId, (int)node(child + " renamed")["ID"]);
            // Diagnoses are deleted by GET with the key in the path, and the route answers "ok".
            SetUpRoutes.Ok(Get(b, "/api/Diagnose/Delete/" + childId));
            Assert.Null(node(child + " renamed"));
            // Deleting the child leaves its parent in the tree.
            Assert.NotNull(node(parent));
        }
    }
}
