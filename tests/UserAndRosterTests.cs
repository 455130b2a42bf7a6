/*
 * Drives user administration, doctor rosters and attendance through the JSON API as the admin, a
 * hospital manager or a doctor. Each test makes its own hospital, shifts and users, so the helpers
 * find rows by the unique names they were given. A doctor's full name is "User " plus the user
 * name, and the helpers match rows on that. Shift rows are planned with PlanShift, then their ID
 * is read back with ShiftOn so later calls can move, confirm or delete them.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Re3ayaApp.Tests
{
    /// <summary>Users and roles, doctors' shifts, attendance and activity points.</summary>
    public class UserAndRosterTests
    {
        /// <summary>
        /// The exact reply of the shift post when shifts overlap; the trailing space is part of it,
        /// because the tests compare with Equal.
        /// </summary>
        const string Overlap = "الطبيب لديه وردية متقاطعة مع الوردية المحددة حاليا ";

        /// <summary>
        /// Single throws if the list has no row with this user name or has more than one, so a
        /// duplicate user also fails the test.
        /// </summary>
        static JToken User(Browser admin, string name) => SetUpRoutes.Rows(admin, "/api/UserManagment/GetAll", "UserName", name).Single();

        /// <summary>
        /// The hospital's doctor list for today is searched by full name; First takes the first
        /// match.
        /// </summary>
        static int DoctorId(Browser admin, int hospital, string name) =>
            (int)admin.GetJson("/api/DoctorShift/GetAllHospitalDoctor/" + hospital + "/" + DateTime.Today.ToString("yyyy-MM-dd"))
                .First(x => (string)x["DoctorFullName"] == "User " + name)["DoctorId"];

        /// <summary>
        /// The yyyy-MM-dd form is used both in URL segments and in posted dates.
        /// </summary>
        static string Day(DateTime d) => d.ToString("yyyy-MM-dd");

        /// <summary>
        /// ID 0 creates a new shift row, and the ID of an existing row moves that row to the given
        /// shift and date.
        /// </summary>
        static JToken PlanShift(Browser b, int doctor, int shift, DateTime day, int id = 0) =>
            b.PostJson("/api/DoctorShift/Post", new { ID = id, DoctorID = doctor, HospitalShiftID = shift, AttendanceDate = Day(day) });

        /// <summary>
        /// The day's list is filtered by doctor name and by date, with day.Date dropping any time
        /// of day, and Single demands exactly one shift.
        /// </summary>
        static int ShiftOn(Browser b, string doctor, DateTime day) =>
            (int)b.GetJson("/api/DoctorShift/GetAllDoctorShift/" + Day(day)).Single(x => (string)x["DoctorName"] == "User " + doctor && (DateTime)x["AttendanceDate"] == day.Date)["ID"];

        [Fact]
        public void NewUserIsListedWithRoleAndHospitalAndSignsInOnlyWhileActive()
        {
            var admin = Browser.Admin();
            var hospitalName = Browser.Unique("User hospital ");
            var hospital = DataLayerTests.NewHospital(admin, hospitalName);
            var name = admin.NewUser("ICU Doctor", hospital);

            var row = User(admin, name);
            // Comparing tuples checks the hospital, the doctor flag and the active flag in one
            // assertion.
            Assert.Equal((hospitalName, true, true), ((string)row["HospitalName"], (bool)row["IsDoctor"], (bool)row["IsActive"]));
            Assert.Equal("ICU Doctor", (string)admin.GetJson("/api/UserManagment/GetUserRoleData/" + (string)row["ID"]));
            var header = Browser.As(name).GetJson("/api/MenuData/GetMenuHeaderData");
            Assert.Equal(("User " + name, hospitalName), ((string)header["UserFullName"], (string)header["HospitalName"]));

            // A second user with the same user name must not be accepted, and the list below must
            // still hold one row for it.
            var again = (string)admin.PostJson("/api/UserManagment/Post", new { ID = "0", UserName = name, Password = name + "@Pw1", Email = "x" + name + "@example.org", UserFullName = "Twice", RoleID = "ICU Doctor", HospitalId = hospital });
            Assert.NotEqual("ok", again);
            Assert.Single(SetUpRoutes.Rows(admin, "/api/UserManagment/GetAll", "UserName", name));

            // Active flips the state: this first call deactivates the user, and the second call
            // below activates it again.
            SetUpRoutes.Ok(admin.PostJson("/api/UserManagment/Active", new { ID = (string)row["ID"] }));
            Assert.False((bool)User(admin, name)["IsActive"]);
            // While inactive, the user's sign-in stays on /Login.
            Assert.Equal("/Login", new Browser().SignIn(name, name + "@Pw1").Path);
            SetUpRoutes.Ok(admin.PostJson("/api/UserManagment/Active", new { ID = (string)row["ID"] }));
            Assert.NotEqual("/Login", new Browser().SignIn(name, name + "@Pw1").Path);
        }

        [Fact]
        public void RoleChangeMakesTheUserADoctorOnceAndTakesItAway()
        {
            var admin = Browser.Admin();
            var hospital = DataLayerTests.NewHospital(admin, Browser.Unique("Role hospital "));
            var name = admin.NewUser("Hospital Reception", hospital);
            var id = (string)User(admin, name)["ID"];
            Func<string> role = () => (string)admin.GetJson("/api/UserManagment/GetUserRoleData/" + id);
            Func<int> listed = () => admin.GetJson("/api/DoctorShift/GetAllHospitalDoctor/" + hospital + "/" + Day(DateTime.Today)).Count(x => (string)x["DoctorFullName"] == "User " + name);
            Assert.Equal("Hospital Reception", role());
            Assert.Equal(0, listed());

            // Going from one doctor role to another must leave the user in the doctor list once,
            // not twice.
            SetUpRoutes.Ok(admin.PostJson("/api/UserManagment/UpdateRole", new { ID = id, RoleID = "ER Doctor" }));
            SetUpRoutes.Ok(admin.PostJson("/api/UserManagment/UpdateRole", new { ID = id, RoleID = "ICU Doctor" }));
            Assert.Equal("ICU Doctor", role());
            Assert.True((bool)User(admin, name)["IsDoctor"]);
            Assert.Equal(1, listed());

            // A role that is not a doctor role clears IsDoctor and removes the user from the
            // doctor list.
            SetUpRoutes.Ok(admin.PostJson("/api/UserManagment/UpdateRole", new { ID = id, RoleID = "Hospital Manager" }));
            Assert.Equal("Hospital Manager", role());
            Assert.False((bool)User(admin, name)["IsDoctor"]);
            Assert.Equal(0, listed());
        }

        [Fact]
        public void ResetPasswordSetsTheDefaultPassword()
        {
            var admin = Browser.Admin();
            var name = admin.NewUser("Hospital Manager", DataLayerTests.NewHospital(admin, Browser.Unique("Reset hospital ")));
            SetUpRoutes.Ok(admin.PostJson("/api/UserManagment/ResetPassword", new { ID = (string)User(admin, name)["ID"] }));

            Assert.Equal("/Login", new Browser().SignIn(name, name + "@Pw1").Path);
            Assert.NotEqual("/Login", new Browser().SignIn(name, "Re3aya@123").Path);   // sp_ResetPassword's default
        }

        [Fact]
        public void ManagerPlansMovesConfirmsAndDeletesADoctorsShift()
        {
            var admin = Browser.Admin();
            var hospitalName = Browser.Unique("Roster hospital ");
            var hospital = DataLayerTests.NewHospital(admin, hospitalName);
            var shiftName = Browser.Unique("Day ");
            var shift = SetUpRoutes.NewShift(admin, hospital, shiftName, "08:00", "16:00");
            var later = SetUpRoutes.NewShift(admin, hospital, Browser.Unique("Later "), "09:00", "17:00");
            var doctor = admin.NewUser("ER Doctor", hospital);
            var doctorId = DoctorId(admin, hospital, doctor);
            // The new shift is among those the doctor may be given; this list names its key "id"
            // in lower case.
            Assert.Contains(admin.GetJson("/api/DoctorShift/GetDoctorAllowedShiftList/" + doctorId), x => (int)x["id"] == shift);

            // Twenty days ahead keeps the shift in the future and apart from the other tests'
            // dates.
            var day = DateTime.Today.AddDays(20);
            SetUpRoutes.Ok(PlanShift(admin, doctorId, shift, day));
            var id = ShiftOn(admin, doctor, day);
            var read = admin.GetJson("/api/DoctorShift/GetByID/" + id);
            Assert.Equal((doctorId, shift, hospital), ((int)read["DoctorID"], (int)read["HospitalShiftID"], (int)read["HospitalID"]));
            var data = admin.GetJson("/api/DoctorShift/GetDoctorShiftData/" + id);
            Assert.Equal((doctorId, shiftName), ((int)data["DoctorID"], (string)data["HospitalShiftName"]));
            // The doctor's own list of coming shifts holds the row under _doctorshiftid.
            Assert.Contains(Browser.As(doctor).GetJson("/api/DoctorShift/GetDoctorScheduledShiftList"), x => (int)x["_doctorshiftid"] == id);

            // Moving the shift to a later shift of the next day; its own old row is no overlap.
            SetUpRoutes.Ok(PlanShift(admin, doctorId, shift, day.AddDays(1), id));
            // The first post moved the row to the next day; this one also switches it to the later
            // shift.
            SetUpRoutes.Ok(PlanShift(admin, doctorId, later, day.AddDays(1), id));
            read = admin.GetJson("/api/DoctorShift/GetByID/" + id);
            Assert.Equal((day.AddDays(1), later), ((DateTime)read["AttendanceDate"], (int)read["HospitalShiftID"]));

            var d = Day(day.AddDays(1));
            // The doctor's coming shifts come in date order (a Friday after its Thursday); a confirmation with its start alone keeps no end.
            var thursday = DateTime.Today.AddDays(7 + (DayOfWeek.Thursday - DateTime.Today.DayOfWeek + 7) % 7);
            // The Friday is planned before its Thursday, so only a sort by start time puts them in
            // date order.
            SetUpRoutes.Ok(PlanShift(admin, doctorId, shift, thursday.AddDays(1)));
            SetUpRoutes.Ok(PlanShift(admin, doctorId, shift, thursday));
            SetUpRoutes.Ok(admin.PostJson("/api/DoctorShiftConfirmation/Post", new { ID = id, ConfirmationState = "true", ConfirmationTimeFrom = d + " 09:10" }));
            var coming = Browser.As(doctor).GetJson("/api/DoctorShift/GetDoctorScheduledShiftList");
            // With only a start time confirmed, the leave time is still null.
            Assert.Null((DateTime?)coming.Single(x => (int)x["_doctorshiftid"] == id)["_leavetime"]);
            var froms = coming.Select(x => (DateTime)x["_hospitalshiftfrom"]).ToArray();
            // The start times must already be in ascending order as returned.
            Assert.Equal(froms.OrderBy(x => x), froms);
            // Another hospital's manager does not see the shift in the month's list.
            var elsewhere = Browser.As(admin.NewUser("Hospital Manager", DataLayerTests.NewHospital(admin, Browser.Unique("Other roster hospital "))));
            Assert.DoesNotContain(elsewhere.GetJson("/api/DoctorShift/GetAllDoctorShift/" + d), x => (int)x["ID"] == id);
            // A confirmation with both a start and an end makes the hospital list show the
            // confirmed state text.
            SetUpRoutes.Ok(admin.PostJson("/api/DoctorShiftConfirmation/Post", new { ID = id, ConfirmationState = "true", ConfirmationTimeFrom = d + " 09:10", ConfirmationTimeTo = d + " 16:50" }));
            var row = admin.GetJson("/api/DoctorShift/GetAllHospitalDoctor/" + hospital + "/" + d).Single(x => (int?)x["DoctorShiftID"] == id);
            Assert.Equal("معتمدة", (string)row["ShiftConfirmationState"]);

            SetUpRoutes.Ok(admin.PostJson("/api/DoctorShift/Delete", new { ID = id }));
            // After the delete the row is gone from that day's list.
            Assert.DoesNotContain(admin.GetJson("/api/DoctorShift/GetAllDoctorShift/" + d), x => (int)x["ID"] == id);
        }

        [Fact]
        public void ShiftsOfOneDoctorMayNotOverlap()
        {
            var admin = Browser.Admin();
            var hospital = DataLayerTests.NewHospital(admin, Browser.Unique("Overlap hospital "));
            var day = SetUpRoutes.NewShift(admin, hospital, Browser.Unique("Day "), "08:00", "16:00");
            var late = SetUpRoutes.NewShift(admin, hospital, Browser.Unique("Late "), "12:00", "20:00");
            // The night shift runs from 20:00 past midnight to 10:00 the next morning.
            var night = SetUpRoutes.NewShift(admin, hospital, Browser.Unique("Night "), "20:00", "10:00");
            var doctor = admin.NewUser("ICU Doctor", hospital);
            var other = admin.NewUser("ICU Doctor", hospital);
            var doctorId = DoctorId(admin, hospital, doctor);
            // Forty days ahead keeps these shifts apart from the other roster test.
            var date = DateTime.Today.AddDays(40);

            SetUpRoutes.Ok(PlanShift(admin, doctorId, day, date));
            // The 12:00 start falls inside the 08:00–16:00 shift, so it is refused.
            Assert.Equal(Overlap, (string)PlanShift(admin, doctorId, late, date));                 // starts inside
            // The night shift of the previous day ends at 10:00 on this date, inside the day
            // shift.
            Assert.Equal(Overlap, (string)PlanShift(admin, doctorId, night, date.AddDays(-1)));    // overnight, ends inside
            // The next night starts at 20:00, after the day shift ends at 16:00, so it is
            // accepted.
            SetUpRoutes.Ok(PlanShift(admin, doctorId, night, date.AddDays(1)));                     // the next night is free
            // Overlap is checked per doctor, so a colleague may take the late shift.
            SetUpRoutes.Ok(PlanShift(admin, DoctorId(admin, hospital, other), late, date));         // another doctor is free
        }

        [Fact]
        public void DoctorChecksInAndOutOfTheRunningShiftAndEarnsPoints()
        {
            var admin = Browser.Admin();
            var hospital = DataLayerTests.NewHospital(admin, Browser.Unique("Attend hospital "));
            var now = DateTime.Now;
            var start = now.AddHours(-1);
            // The shift runs from one hour ago to two hours ahead, so it is in progress when the
            // doctor checks in.
            var shift = SetUpRoutes.NewShift(admin, hospital, Browser.Unique("Now "), start.ToString("HH:mm"), now.AddHours(2).ToString("HH:mm"));
            var name = admin.NewUser("ER Doctor", hospital);
            var colleague = admin.NewUser("ER Doctor", hospital);
            SetUpRoutes.Ok(PlanShift(admin, DoctorId(admin, hospital, name), shift, start.Date));
            var id = ShiftOn(admin, name, start.Date);

            var b = Browser.As(name);
            Func<JToken> mine = () => b.GetJson("/api/DoctorShift/GetDoctorAttendanceShiftList").Single(x => (int)x["_doctorshiftid"] == id);
            Func<string> state = () => (string)b.GetJson("/api/AttendanceLog/GetLastAttendanceType");
            // Before check-in the shift allows starting, and the state reads as not connected.
            Assert.True((bool)mine()["_doctorstartshiftallowed"]);
            Assert.Equal("غير متصل", state());

            // AttendanceType true checks in and false checks out; after each, the last attendance
            // type changes.
            SetUpRoutes.Ok(b.PostJson("/api/ShiftAttendanceLog/Post", new { DoctorShiftID = id, AttendanceType = true }));
            Assert.Equal("متصل", state());
            Assert.True((bool)mine()["_doctorendshiftallowed"]);
            SetUpRoutes.Ok(b.PostJson("/api/ShiftAttendanceLog/Post", new { DoctorShiftID = id, AttendanceType = false }));
            Assert.Equal("غير متصل", state());
            // An ID of −1 matches no shift, so the post returns the "no shift" text rather than
            // "ok".
            Assert.Equal("There is no shift to attend", (string)b.PostJson("/api/ShiftAttendanceLog/Post", new { DoctorShiftID = -1, AttendanceType = true }));

            // Attendance and leaving are worth 5 points each, in the header and in the day's activity list.
            var header = b.GetJson("/api/DoctorActivity/GetDoctorHeaderData");
            // Two activities at 5 points each give 10 points.
            Assert.Equal((2, 10), ((int)header["ActivityPrizeCount"], (int)header["ActivityPointCount"]));
            var userId = (string)header["Id"];
            // The user ID is escaped because it goes into a URL path segment.
            var days = b.GetJson("/api/DoctorActivity/GetDoctorActivityHistory/" + Uri.EscapeDataString(userId));
            // Both activities fall on one day, so the history has a single row with both counts.
            Assert.Equal((2, 10), ((int)days.Single()["ActivityCount"], (int)days.Single()["ActivityPointCount"]));
            Assert.Equal(10, (int)admin.GetJson("/api/DoctorActivity/GetDoctorHeaderData/" + Uri.EscapeDataString(userId))["ActivityPointCount"]);
            var others = b.GetJson("/api/DoctorActivity/GetOtherDoctorList/" + Uri.EscapeDataString(userId) + "/" + hospital);
            // The list of other doctors leaves out the user and holds only the colleague.
            Assert.Equal(new[] { "User " + colleague }, others.Select(x => (string)x["FullName"]));
        }
    }
}
