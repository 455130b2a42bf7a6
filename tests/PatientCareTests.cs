/*
 * Drives the hospital web API end to end through `Browser` sessions, following one registered
 * patient from the ER and reception to an ICU bed, a transfer or a discharge. `Ward` builds each
 * test's world: a fresh hospital with its admin, role users made on demand, lookups, a bed, a
 * ventilator and a registered visit. Every create route is expected to answer "ok". The new row's
 * id is then found by reading a list or grid route back and matching the unique title that was
 * sent. Each test makes its own hospital and titles and relies on no earlier test.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Re3ayaApp.Tests
{
    /// <summary>Hospitals, users, lookups, beds and patients made through the routes, for the patient and dashboard tests.</summary>
    internal static class Ward
    {
        /// <summary>
        /// A hospital made for one test, with the admin session that created it; role users are
        /// made from that admin on demand.
        /// </summary>
        internal sealed class Hospital
        {
            /// <summary>
            /// `ID` comes from `DataLayerTests.NewHospital`, and `Name` is the unique name passed
            /// to it; the transfer test compares `Name` with the hospital text shown in the request
            /// grid.
            /// </summary>
            public Browser Admin; public int ID; public string Name;
            /// <summary>
            /// Each call asks `Admin.NewUser` for a fresh user with this role and this hospital's
            /// ID. So two calls with the same role, as the reception calls in some tests, give two
            /// different users.
            /// </summary>
            public Browser As(string role) => Browser.As(Admin.NewUser(role, ID));
        }

        /// <summary>
        /// The ids of the lookup rows one test needs, each next to the unique title used to find it
        /// again; tests compare the titles with text the grids and info routes return.
        /// </summary>
        internal sealed class Lookups { public int RelativeType, State, Diagnose, Reason; public string RelativeTitle, StateTitle, DiagnoseTitle, ReasonTitle; }

        /// <summary>
        /// Write routes answer the bare string "ok" on success; any other answer, such as a refusal
        /// message, fails the test here.
        /// </summary>
        internal static void Ok(JToken answer) => Assert.Equal("ok", (string)answer);

        internal static string Esc(string s) => Uri.EscapeDataString(s);

        /// <summary>The rows of a grid route filtered on one field, as the grids' filter row asks.</summary>
        internal static JArray Rows(Browser b, string route, string field, object value) =>
            (JArray)b.GetJson(route + "?skip=0&take=50&requireTotalCount=true&filter=" + Esc(new JArray(field, "=", value).ToString(Formatting.None)))["data"];

        /// <summary>
        /// Picks the last entry whose `field` equals `name` and returns its `ID`. `Last` throws if
        /// nothing matches, so a row the route does not offer fails the caller at once. The default
        /// field is "Name", while relative types match on "Title" and outing reasons on "Text".
        /// </summary>
        internal static int Id(JToken list, string name, string field = "Name") => (int)list.Last(x => (string)x[field] == name)["ID"];

        /// <summary>The notifications stored for the signed-in user (notification page route).</summary>
        internal static JArray Notes(Browser b) => (JArray)b.GetJson("/api/UserNotification/GetUserNotificationList");

        /// <summary>
        /// Compares the visit as `int?`, so notifications whose `PatientVisitID` is null simply
        /// don't match instead of failing the cast; the type number is matched as given.
        /// </summary>
        internal static bool Notified(Browser b, int type, int visit) =>
            Notes(b).Any(n => (int)n["NotificationTypeID"] == type && (int?)n["PatientVisitID"] == visit);

        /// <summary>
        /// A new admin session creates a hospital with a unique name and keeps the session for all
        /// later setup in that hospital.
        /// </summary>
        internal static Hospital NewHospital()
        {
            var admin = Browser.Admin();
            var name = Browser.Unique("Ward hospital ");
            return new Hospital { Admin = admin, Name = name, ID = DataLayerTests.NewHospital(admin, name) };
        }

        /// <summary>
        /// Creates a top-level diagnose (no parent), then reads its id back from the visit-diagnose
        /// search filtered by the escaped title.
        /// </summary>
        internal static int NewDiagnose(Browser admin, string title)
        {
            Ok(admin.PostJson("/api/Diagnose/Post", new { ID = 0, ParentID = (int?)null, DiagnoseTitle = title }));
            return Id(admin.GetJson("/api/PatientVisitDiagnose/GetDiagnoses?term=" + Esc(title)), title);
        }

        internal static Lookups NewLookups(Browser admin)
        {
            // Every title gets its own `Browser.Unique` prefix. That keeps the search-by-term
            // read-backs below, which take the last match, pointing at the rows this call made.
            var l = new Lookups { RelativeTitle = Browser.Unique("Brother-"), StateTitle = Browser.Unique("Stable-"), DiagnoseTitle = Browser.Unique("Diag-"), ReasonTitle = Browser.Unique("Cured-") };
            Ok(admin.PostJson("/api/RelativeType/Post", new { ID = 0, Title = l.RelativeTitle }));
            l.RelativeType = Id(admin.GetJson("/api/RelativeType/GetRelativeType"), l.RelativeTitle, "Title");
            // The state is allowed both at reception and in intensive care, so the same state id
            // serves records written from the ER and the ICU side.
            Ok(admin.PostJson("/api/PatientState/Post", new { ID = 0, Title = l.StateTitle, IsReceptionState = true, IsIntensiveCareState = true }));
            l.State = Id(admin.GetJson("/api/PatientVisitMedicalRecord/GetPatientStates?term=" + l.StateTitle), l.StateTitle);
            l.Diagnose = NewDiagnose(admin, l.DiagnoseTitle);
            // The reason is allowed for both ICU and reception, which lets the discharge test use
            // it for a bed patient and for an ER-only patient; its id is found on the "Text" field
            // of that route's answer.
            Ok(admin.PostJson("/api/OutingReason/Post", new { ID = 0, ReasonTitle = l.ReasonTitle, ICUAllowed = true, ReceptionAllowed = true }));
            l.Reason = Id(admin.GetJson("/api/PatientManagement/BindICUOutingReason?term=" + l.ReasonTitle), l.ReasonTitle, "Text");
            return l;
        }

        /// <summary>
        /// Creates a new equipment state, per call, that beds, ventilators and use allow and cost
        /// does not; `NewBed` and `NewVentilator` give it to their equipment so it counts as
        /// usable.
        /// </summary>
        static int UsableState(Browser admin)
        {
            var title = Browser.Unique("Working-");
            Ok(admin.PostJson("/api/HospitalEquipmentState/Post", new { ID = 0, Title = title, HospitalBedAllowed = true, HospitalVentilatorAllowed = true, HospitalUsingAllowed = true, HospitalCostAllowed = false }));
            return Id(admin.GetJson("/api/HospitalBed/HospitalEquipmentStates?term=" + title), title);
        }

        /// <summary>A usable bed in a new room of the hospital, as the hospital's users pick it.</summary>
        internal static int NewBed(Hospital h, Browser hospitalUser)
        {
            // The room gets care type 1, the same care type `Register` sends in `Activity`, and
            // the bed's care type list is the string "1".
            var room = Browser.Unique("Room-");
            Ok(h.Admin.PostJson("/api/HospitalRoom/Post", new { ID = 0, RoomNo = room, RoomTitle = room, HospitalID = h.ID, HospitalCareTypeID = 1 }));
            // `Single` assumes the unique room number matches exactly one room in the search; a
            // second match would throw here.
            var roomId = (int)h.Admin.GetJson("/api/HospitalBed/GetHospitalRooms?term=" + room).Single()["ID"];
            var bedNo = Browser.Unique("B");
            Ok(h.Admin.PostJson("/api/HospitalBed/Post", new { ID = 0, BedNo = bedNo, HospitalRoomID = roomId, HospitalCareTypeList = "1", HospitalEquipmentStateID = UsableState(h.Admin) }));
            // The id is read from the bed list the hospital user sees, whose names join bed number
            // and room as "bed - room". A bed that list doesn't offer makes `Id` throw, so this
            // also checks the bed is available to that user.
            return Id(hospitalUser.GetJson("/api/PatientVisitResidence/GetHospitalBed"), bedNo + " - " + room);
        }

        /// <summary>
        /// Same pattern as `NewBed`: the admin creates a ventilator with a unique serial and a
        /// usable state, and its id is read from the hospital user's free-ventilator list by that
        /// serial.
        /// </summary>
        internal static int NewVentilator(Hospital h, Browser hospitalUser)
        {
            var serial = Browser.Unique("SN-");
            Ok(h.Admin.PostJson("/api/HospitalVentilator/Post", new { ID = 0, HospitalID = h.ID, VentilatorNo = "V1", VentilatorSerialNo = serial, HospitalEquipmentStateID = UsableState(h.Admin) }));
            return Id(hospitalUser.GetJson("/api/PatientVisitResidence/GetHospitalVentilator"), serial);
        }

        /// <summary>An ER doctor registers a patient as the ER page sends it; returns the visit id from the ER list.
        /// complete = false leaves out the national id and the relatives.</summary>
        internal static int Register(Browser er, int hospital, Lookups l, string name, bool complete = true, string birthDate = null)
        {
            // Age 40 is sent only without a birth date. With a birth date, Age is null and the
            // server works the age out, which the reception test then checks. `OxygenLevel` 93 and
            // "on arrival" become the visit's first medical record, which the medical-record test
            // relies on.
            Ok(er.PostJson("/api/PatientManagement/Post", new
            {
                FullName = name, Sex = true, Age = birthDate == null ? (int?)40 : null, BirthDate = birthDate,
                NationalID = complete ? "29001011234567" : null, InsuranceNo = "INS-1", Mobile1 = "01000000001",
                PatientStateID = l.State, OxygenLevel = 93, IsVentilatorNeeded = false, MedicalDescription = "on arrival", HospitalID = hospital,
                Diagnoses = new[] { new { DiagnoseID = l.Diagnose } }, Activity = new[] { new { HospitalCareTypeID = 1 } },
                Relatives = complete ? new object[] { new { RelativeTypeID = l.RelativeType, FullName = "Relative of " + name, NationalID = "28001011234567", Mobile1 = "01000000002" } } : new object[0],
                MedicalFileUrl = "data:text/plain;base64,Zmlyc3Q=", AttachFileUrl = new[] { new { File = "data:text/plain;base64,YQ==" } }
            }));
            // Finds the visit by the unique full name in the ER grid. The filter sent is the
            // compact JSON `["FullName","=","<name>"]`, URL-escaped, with skip 0 and take 50, and
            // the rows come from the answer's "data". `Single` fails if the name shows up in more
            // than one row.
            return (int)Rows(er, "/api/Patient/GetHospitalPatient", "FullName", name).Single()["PatientVisitID"];
        }

        /// <summary>
        /// The visit summary the tests read for age, names, care text, approval, ventilator and the
        /// current residence id.
        /// </summary>
        internal static JToken Info(Browser b, int visit) => b.GetJson("/api/PatientManagement/GetPatientVisitInfo/" + visit);
    }

    /// <summary>A patient followed from the ER and reception to an ICU bed and discharge.</summary>
    public class PatientCareTests
    {
        /// <summary>
        /// Registers a full patient and checks the visit from every side: ER grids, reception grid,
        /// info summary, contact list and the ICU manager's notification of type 1.
        /// </summary>
        [Fact]
        public void ErDoctorRegistersAPatientWithRelativesAndTheIcuIsNotified()
        {
            var h = Ward.NewHospital();
            var l = Ward.NewLookups(h.Admin);
            var er = h.As("ER Doctor");
            var icuManager = h.As("ICU Manager");
            var name = Browser.Unique("Patient ");
            var visit = Ward.Register(er, h.ID, l, name);

            var row = Ward.Rows(er, "/api/Patient/GetHospitalPatient", "PatientVisitID", visit).Single();
            Assert.Equal(l.DiagnoseTitle, (string)row["Diagnose"]);
            Assert.Equal(l.StateTitle, (string)row["LastPatientVisitMedicalRecordStateTitle"]);
            // The second ER list takes 0 and "x" as path parts; the test only needs the new visit
            // to be somewhere in its answer.
            Assert.Contains(er.GetJson("/api/Patient/GetHospitalPatientNew/0/x"), v => (int)v["PatientVisitID"] == visit);
            // A reception user of the same hospital sees the visit. Before any bed is booked,
            // `ResidanceData` must equal this exact text.
            var reception = Ward.Rows(h.As("Hospital Reception"), "/api/ReceptionPatientManagement/BindAllReceptionPatient", "PatientVisitID", visit).Single();
            Assert.Equal("قيد الانتظار", (string)reception["ResidanceData"]);
            var info = Ward.Info(er, visit);
            // No birth date was sent, so the age is the 40 from `Register`, returned as a string.
            Assert.Equal("40", (string)info["Age"]);
            // The care text is the one that care type 1, sent in `Activity`, shows.
            Assert.Equal("رعاية جراحة", (string)info["MedicalCare"]);
            var contacts = er.GetJson("/api/PatientContact/GetPatientContacts/" + visit).Select(c => (string)c["FullName"]).ToList();
            // The order matters: the patient comes first, then the relative, each behind a
            // bracketed label. The relative's label is the relative-type title made in
            // `NewLookups`.
            Assert.Equal(new[] { "( المريض ) " + name, "( " + l.RelativeTitle + " ) Relative of " + name }, contacts);
            Assert.True(Ward.Notified(icuManager, 1, visit));
        }

        [Fact]
        public void ReceptionCorrectsThePatientsDataAndRelatives()
        {
            var h = Ward.NewHospital();
            var l = Ward.NewLookups(h.Admin);
            // A birth date instead of an age makes `Register` send Age as null, so the age checked
            // below must come from this date.
            var visit = Ward.Register(h.As("ER Doctor"), h.ID, l, Browser.Unique("Patient "), birthDate: "15/03/1980");
            var reception = h.As("Hospital Reception");
            var patient = (int)Ward.Rows(reception, "/api/ReceptionPatientManagement/BindAllReceptionPatient", "PatientVisitID", visit).Single()["PatientID"];

            // The form comes back as the `JObject` the reception page edits. Only a few fields are
            // changed, so the rest of the patient's data goes back as loaded.
            var form = (JObject)reception.GetJson("/api/ReceptionPatientManagement/BindAllReceptionPatient/" + patient);
            var old = reception.GetJson("/api/PatientRelative/GetPatientRelative/" + patient).Single();
            // The old relative is deleted before saving. Otherwise the new relative would join it
            // and the `Single` check at the end would fail.
            Ward.Ok(reception.PostJson("/api/PatientRelative/Delete/" + (int)old["ID"], new { }));
            var newName = Browser.Unique("Renamed ");
            form["ID"] = patient; form["FullName"] = newName; form["Mobile1"] = "01111111111";
            form["Relatives"] = new JArray(new JObject { ["RelativeTypeID"] = l.RelativeType, ["FullName"] = "Sister", ["Mobile1"] = "0122" });
            Ward.Ok(reception.PostJson("/api/ReceptionPatientManagement/EditStandardPatientData", form));

            var info = Ward.Info(reception, visit);
            Assert.Equal(newName, (string)info["FullName"]);
            Assert.Equal("01111111111", (string)info["Mobile1"]);
            // Only the year is compared: the expected age is the current year minus 1980, as a
            // string, whatever the day of the year.
            Assert.Equal((DateTime.Now.Year - 1980).ToString(), (string)info["Age"]);
            Assert.Equal("Sister", (string)reception.GetJson("/api/PatientRelative/GetPatientRelative/" + patient).Single()["FullName"]);
        }

        [Fact]
        public void DoctorChangesTheCareTypesAndDiagnosesOfAVisit()
        {
            var h = Ward.NewHospital();
            var l = Ward.NewLookups(h.Admin);
            var er = h.As("ER Doctor");
            var visit = Ward.Register(er, h.ID, l, Browser.Unique("Patient "));
            var second = Browser.Unique("Diag-");
            var secondId = Ward.NewDiagnose(h.Admin, second);

            Ward.Ok(er.PostJson("/api/PatientVisitCare/Post", new { HospitalCareTypeID = 3, PatientVisitID = visit }));
            // `Delete2` is called with GET and takes the visit and the care-type id in the path,
            // not a row id of the visit-care table.
            Ward.Ok(er.GetJson("/api/PatientVisitCare/Delete2/" + visit + "/1"));
            // The care list holds every care type with an `IsChecked` flag, and `ID` here is the
            // care type itself. That is why the checked set is compared with `{ 3 }`.
            var cares = er.GetJson("/api/PatientVisitCare/GetPatientVisitCare/" + visit).Where(c => (bool)c["IsChecked"]).Select(c => (int)c["ID"]);
            Assert.Equal(new[] { 3 }, cares);

            Ward.Ok(er.PostJson("/api/PatientVisitDiagnose/Post", new { DiagnoseID = secondId, PatientVisitID = visit }));
            Ward.Ok(er.GetJson("/api/PatientVisitDiagnose/Delete2/" + visit + "/" + l.Diagnose));
            // Same shape as the care list: every diagnose with a flag, so the checked ids must be
            // exactly the second diagnose.
            var diagnoses = er.GetJson("/api/PatientVisitDiagnose/GetPatientVisitDiagnose/" + visit).Where(d => (bool)d["IsChecked"]).Select(d => (int)d["ID"]);
            Assert.Equal(new[] { secondId }, diagnoses);
            var info = Ward.Info(er, visit);
            Assert.Equal(second, (string)info["Diagnose"]);
            // The summary's care text now follows care type 3, after care type 1 was removed.
            Assert.Equal("رعاية قلبية", (string)info["MedicalCare"]);
        }

        [Fact]
        public void DoctorAddsMedicalRecordsAndAttachmentsToThePatientFile()
        {
            var h = Ward.NewHospital();
            var l = Ward.NewLookups(h.Admin);
            var er = h.As("ER Doctor");
            var visit = Ward.Register(er, h.ID, l, Browser.Unique("Patient "));

            Ward.Ok(er.PostJson("/api/PatientVisitMedicalRecord/Post", new { PatientVisitID = visit, PatientStateID = l.State, OxygenLevel = 88, MedicalDescription = "worse", MedicalFileUrl = "data:text/plain;base64,Mg==" }));
            Ward.Ok(er.PostJson("/api/PatientVisitAttachment/Post", new { PatientVisitID = visit, MedicalDescription = "x-ray", AttachFileUrl = new[] { new { File = "data:image/png;base64,AA==" }, new { File = "data:image/png;base64,AQ==" } } }));

            var records = er.GetJson("/api/PatientVisitMedicalRecord/GetPatientVisitMedicalRecord/" + visit);
            // Ordered by id, registration's record "on arrival" comes before the new "worse" one,
            // so the registration created the first record.
            Assert.Equal(new[] { "on arrival", "worse" }, records.OrderBy(r => (int)r["ID"]).Select(r => (string)r["MedicalDescription"]));
            var last = er.GetJson("/api/PatientVisit/GetPatientVisitLastStateData/" + visit);
            // The latest state data comes from the newest record: oxygen 88 and its file, not the
            // 93 from registration.
            Assert.Equal(88, (int)last["OxygenLevel"]);
            Assert.Equal("data:text/plain;base64,Mg==", (string)last["MedicalFileUrl"]);
            var attachments = er.GetJson("/api/PatientVisitAttachment/GetPatientVisitAttachment/" + visit);
            // One post with two files and one description gives two attachment rows, each carrying
            // that description.
            Assert.Equal(2, attachments.Count(a => (string)a["AttachmentDescription"] == "x-ray"));

            // `records` was read before any deletion, so its max and min ids stay valid after the
            // delete calls below.
            var newest = records.Max(r => (int)r["ID"]);
            Ward.Ok(er.GetJson("/api/PatientVisitMedicalRecord/Delete/" + newest));
            // With the newest record gone, the latest state data falls back to registration's
            // record and its oxygen level of 93.
            Assert.Equal(93, (int)er.GetJson("/api/PatientVisit/GetPatientVisitLastStateData/" + visit)["OxygenLevel"]);
            // With no record left the file link is empty (the page says there is no file).
            Ward.Ok(er.GetJson("/api/PatientVisitMedicalRecord/Delete/" + records.Min(r => (int)r["ID"])));
            // The answer is a JSON null, not an empty string, so the test checks the token type.
            Assert.Equal(JTokenType.Null, er.GetJson("/api/ReceptionPatientManagement/GetMedicalFileUrl/" + visit).Type);
        }

        [Fact]
        public void IcuDoctorOfTheSameHospitalPutsThePatientOnABed()
        {
            var h = Ward.NewHospital();
            var l = Ward.NewLookups(h.Admin);
            var er = h.As("ER Doctor");
            var erManager = h.As("ER Manager");
            var icu = h.As("ICU Doctor");
            var visit = Ward.Register(er, h.ID, l, Browser.Unique("Patient "));
            var bed = Ward.NewBed(h, icu);

            // Before the booking, the ICU doctor sees the patient in the same-hospital grid the ER
            // uses.
            Assert.Single(Ward.Rows(icu, "/api/Patient/GetHospitalPatient", "PatientVisitID", visit));
            Ward.Ok(icu.PostJson("/api/PatientVisitResidence/Post", new { PatientVisitID = visit, HospitalBedID = bed }));

            var row = Ward.Rows(icu, "/api/Patient/GetICUHospitalPatient", "PatientVisitID", visit).Single();
            // Same-hospital bookings come back already confirmed, unlike the transfer case where
            // `IsConfirmed` starts false.
            Assert.True((bool)row["IsConfirmed"]);
            Assert.Equal(bed, (int)row["HospitalBedID"]);
            Assert.Empty(Ward.Rows(er, "/api/Patient/GetHospitalPatient", "PatientVisitID", visit));
            // The booked bed drops out of the free-bed list the ICU doctor picks from.
            Assert.DoesNotContain(icu.GetJson("/api/PatientVisitResidence/GetHospitalBed"), b => (int)b["ID"] == bed);
            // The ER manager gets a type 7 notification for this visit.
            Assert.True(Ward.Notified(erManager, 7, visit));
        }

        [Fact]
        public void TransferToAnotherHospitalIsRequestedAcceptedAndConfirmed()
        {
            var a = Ward.NewHospital();
            var b = Ward.NewHospital();
            var l = Ward.NewLookups(a.Admin);
            var er = a.As("ER Doctor");
            var icu = b.As("ICU Doctor");
            var icuManager = b.As("ICU Manager");
            var visit = Ward.Register(er, a.ID, l, Browser.Unique("Patient "));
            var bed = Ward.NewBed(b, icu);

            // Hospital B's ICU doctor finds A's patient only through the other-hospital grid.
            Assert.Single(Ward.Rows(icu, "/api/Patient/GetOtherHospitalPatient", "PatientVisitID", visit));
            Ward.Ok(icu.PostJson("/api/PatientVisitResidence/Post", new { PatientVisitID = visit, HospitalBedID = bed }));
            // The booking notifies A's ER doctor with type 8.
            Assert.True(Ward.Notified(er, 8, visit));
            var request = Ward.Rows(er, "/api/Patient/GetReceptionPatient", "PatientVisitID", visit).Single();
            Assert.Equal(b.Name, (string)request["LastPatientVisitResidenceHospital"]);
            // The request row shows B's name as the residence hospital and stays unconfirmed until
            // the ER side acts.
            Assert.False((bool)request["IsConfirmed"]);

            Ward.Ok(er.PostJson("/api/PatientManagement/AcceptPatientVisitResidince", new { PatientVisitID = visit }));
            // Accepting notifies B's ICU doctor with type 9 and marks the visit approved.
            Assert.True(Ward.Notified(icu, 9, visit));
            Assert.True((bool)Ward.Info(er, visit)["IsApproved"]);
            Ward.Ok(er.PostJson("/api/PatientManagement/ConfirmPatientVisitResidince", new { PatientVisitID = visit }));
            // Confirming notifies B's ICU manager with type 12.
            Assert.True(Ward.Notified(icuManager, 12, visit));

            Assert.True((bool)Ward.Rows(icu, "/api/Patient/GetICUHospitalPatient", "PatientVisitID", visit).Single()["IsConfirmed"]);
            // Once confirmed, the visit is confirmed in B's ICU grid and has left A's request
            // grid.
            Assert.Empty(Ward.Rows(er, "/api/Patient/GetReceptionPatient", "PatientVisitID", visit));
        }

        [Fact]
        public void IcuDoctorAssignsAndRemovesAVentilatorAndTheErMarksTheNeed()
        {
            var h = Ward.NewHospital();
            var l = Ward.NewLookups(h.Admin);
            var er = h.As("ER Doctor");
            var icu = h.As("ICU Doctor");
            var icuManager = h.As("ICU Manager");
            var visit = Ward.Register(er, h.ID, l, Browser.Unique("Patient "));
            // This is the ER route (suffix "ER"); it changes only the need flag. The ICU route
            // below also carries the ventilator id.
            Ward.Ok(er.PostJson("/api/PatientVisitVentilatorNeedChangeER/Post", new { PatientVisitID = visit, IsVentilatorNeeded = true }));
            Assert.True((bool)Ward.Info(er, visit)["IsVentilatorNeeded"]);

            Ward.Ok(icu.PostJson("/api/PatientVisitResidence/Post", new { PatientVisitID = visit, HospitalBedID = Ward.NewBed(h, icu) }));
            var ventilator = Ward.NewVentilator(h, icu);
            // The new ventilator is offered in the pick list queried with 0.
            Assert.Contains(icu.GetJson("/api/PatientVisitResidence/GetPatientVentilator/0"), v => (int)v["ID"] == ventilator);
            Ward.Ok(icu.PostJson("/api/PatientVisitVentilatorNeedChange/Post", new { PatientVisitID = visit, IsVentilatorNeeded = true, HospitalVentilatorID = ventilator }));
            Assert.Equal(ventilator, (int?)Ward.Info(icu, visit)["HospitalVentilatorID"]);
            // Assigning notifies the ICU manager with type 15, and the ventilator leaves the
            // free-ventilator list.
            Assert.True(Ward.Notified(icuManager, 15, visit));
            Assert.DoesNotContain(icu.GetJson("/api/PatientVisitResidence/GetHospitalVentilator"), v => (int)v["ID"] == ventilator);

            // Sending need = false with no ventilator clears both the assignment and the flag, and
            // notifies the ICU manager with type 16.
            Ward.Ok(icu.PostJson("/api/PatientVisitVentilatorNeedChange/Post", new { PatientVisitID = visit, IsVentilatorNeeded = false }));
            Assert.Null((int?)Ward.Info(icu, visit)["HospitalVentilatorID"]);
            Assert.False((bool)Ward.Info(icu, visit)["IsVentilatorNeeded"]);
            Assert.True(Ward.Notified(icuManager, 16, visit));

            // Removing the booking takes the patient off the bed: no earlier copy of it stays behind.
            var residence = (int)Ward.Info(icu, visit)["LastPatientVisitResidenceID"];
            // The delete takes both the residence id and the visit id.
            Ward.Ok(icu.PostJson("/api/PatientVisitResidence/Delete", new { ID = residence, PatientVisitID = visit }));
            Assert.Null((int?)Ward.Info(icu, visit)["LastPatientVisitResidenceID"]);
        }

        [Fact]
        public void DischargeEndsTheIcuStayFreesTheBedAndNotifiesTheIcu()
        {
            var h = Ward.NewHospital();
            var l = Ward.NewLookups(h.Admin);
            var icu = h.As("ICU Doctor");
            var icuManager = h.As("ICU Manager");
            var er = h.As("ER Doctor");
            var visit = Ward.Register(er, h.ID, l, Browser.Unique("Patient "));
            var bed = Ward.NewBed(h, icu);
            Ward.Ok(icu.PostJson("/api/PatientVisitResidence/Post", new { PatientVisitID = visit, HospitalBedID = bed }));

            // Discharge takes the outing reason made in `NewLookups`, which allows both ICU and
            // reception.
            Ward.Ok(icu.PostJson("/api/PatientManagement/DischargePatientVisit", new { PatientVisitID = visit, OutingReasonID = l.Reason }));

            Assert.Empty(Ward.Rows(icu, "/api/Patient/GetICUHospitalPatient", "PatientVisitID", visit));
            // The bed is offered again in the free-bed list.
            Assert.Contains(icu.GetJson("/api/PatientVisitResidence/GetHospitalBed"), b => (int)b["ID"] == bed);
            var row = Ward.Rows(h.As("Hospital Reception"), "/api/ReceptionPatientManagement/BindAllReceptionPatient", "PatientVisitID", visit).Single();
            Assert.Equal(l.ReasonTitle, (string)row["ReasonTitle"]);
            // The reception row now carries the reason title and a discharge date that is not
            // null.
            Assert.NotNull((DateTime?)row["DischargeDate"]);
            Assert.True(Ward.Notified(icuManager, 17, visit));

            // A patient who never reached a bed leaves from the ER; the hospital's ICU hears of it too.
            var erVisit = Ward.Register(er, h.ID, l, Browser.Unique("Patient "));
            Ward.Ok(er.PostJson("/api/PatientManagement/DischargePatientVisit", new { PatientVisitID = erVisit, OutingReasonID = l.Reason }));
            Assert.Empty(Ward.Rows(er, "/api/Patient/GetHospitalPatient", "PatientVisitID", erVisit));
            // For the ER-only discharge, the ICU manager is notified with type 6 instead of the 17
            // above.
            Assert.True(Ward.Notified(icuManager, 6, erVisit));
        }

        [Fact]
        public void TransferDecisionsFollowTheRequestsState()
        {
            var a = Ward.NewHospital();
            var b = Ward.NewHospital();
            var l = Ward.NewLookups(a.Admin);
            var er = a.As("ER Doctor");
            var icu = b.As("ICU Doctor");
            var visit = Ward.Register(er, a.ID, l, Browser.Unique("Patient "));
            var bed = Ward.NewBed(b, icu);
            // One request body serves all three bookings. That works only because each case below
            // clears the earlier booking.
            var request = new { PatientVisitID = visit, HospitalBedID = bed };

            // A rejected request can no longer be accepted, and the patient waits again.
            Ward.Ok(icu.PostJson("/api/PatientVisitResidence/Post", request));
            Ward.Ok(er.PostJson("/api/PatientManagement/RejectPatientVisitResidince", new { PatientVisitID = visit }));
            // The rejection notifies B's ICU doctor with type 10.
            Assert.True(Ward.Notified(icu, 10, visit));
            // After a rejection, accepting the same visit must answer with anything but "ok".
            Assert.NotEqual("ok", (string)er.PostJson("/api/PatientManagement/AcceptPatientVisitResidince", new { PatientVisitID = visit }));
            // The rejected patient shows up again in B's other-hospital grid, ready for a new
            // request.
            Assert.Single(Ward.Rows(icu, "/api/Patient/GetOtherHospitalPatient", "PatientVisitID", visit));

            // A new request cancelled by the ER side is announced to the ICU side.
            Ward.Ok(icu.PostJson("/api/PatientVisitResidence/Post", request));
            Ward.Ok(er.PostJson("/api/PatientManagement/CancelPatientVisitResidince", new { PatientVisitID = visit }));
            // The ER cancel notifies B's ICU doctor with type 11 and clears the visit's current
            // residence id.
            Assert.True(Ward.Notified(icu, 11, visit));
            Assert.Null((int?)Ward.Info(er, visit)["LastPatientVisitResidenceID"]);

            // The ICU side cancels its own booking from its list.
            Ward.Ok(icu.PostJson("/api/PatientVisitResidence/Post", request));
            // An unconfirmed booking from the other hospital is still listed in B's ICU grid, and
            // its row gives the residence id the cancel route needs.
            var residence = (int)Ward.Rows(icu, "/api/Patient/GetICUHospitalPatient", "PatientVisitID", visit).Single()["LastPatientVisitResidenceID"];
            Ward.Ok(icu.PostJson("/api/PatientVisitResidence/Cancel", new { ID = residence, PatientVisitID = visit }));
            Assert.Empty(Ward.Rows(icu, "/api/Patient/GetICUHospitalPatient", "PatientVisitID", visit));
        }

        [Fact]
        public void PatientRoutesRefuseWhatTheirChecksForbid()
        {
            var h = Ward.NewHospital();
            var l = Ward.NewLookups(h.Admin);
            var er = h.As("ER Doctor");
            var reception = h.As("Hospital Reception");
            var visit = Ward.Register(er, h.ID, l, Browser.Unique("Patient "));

            // Reception users are refused patient registration and bed booking with these exact
            // messages; the checks compare the full strings.
            Assert.Equal("ليس لديك صلاحية اضافة انت لست طبيب", (string)reception.PostJson("/api/PatientManagement/Post", new { FullName = "x", HospitalID = h.ID }));
            Assert.Equal("ليس لديك صلاحية اضافة زيارة انت لست طبيب", (string)reception.PostJson("/api/PatientVisitResidence/Post", new { PatientVisitID = visit, HospitalBedID = 1 }));
            // The care, diagnose and medical-record posts refuse reception with the plain
            // "NotAllowed" answer instead of a message.
            Assert.Equal("NotAllowed", (string)reception.PostJson("/api/PatientVisitCare/Post", new { HospitalCareTypeID = 2, PatientVisitID = visit }));
            Assert.Equal("NotAllowed", (string)reception.PostJson("/api/PatientVisitDiagnose/Post", new { DiagnoseID = l.Diagnose, PatientVisitID = visit }));
            Assert.Equal("NotAllowed", (string)reception.PostJson("/api/PatientVisitMedicalRecord/Post", new { PatientVisitID = visit, PatientStateID = l.State }));
            // An ICU doctor who sends bed id 0 gets this message.
            Assert.Equal("برجاء إختيار السرير", (string)h.As("ICU Doctor").PostJson("/api/PatientVisitResidence/Post", new { PatientVisitID = visit, HospitalBedID = 0 }));
            // An attachment post with an empty file list gets this message.
            Assert.Equal("برجاء رفع ملف", (string)er.PostJson("/api/PatientVisitAttachment/Post", new { PatientVisitID = visit, AttachFileUrl = new object[0] }));
            // The visit was registered with need = false, so sending false again is refused as no
            // change.
            Assert.Equal("Ventilator need doesn't change", (string)er.PostJson("/api/PatientVisitVentilatorNeedChangeER/Post", new { PatientVisitID = visit, IsVentilatorNeeded = false }));
            Assert.Single(Ward.Rows(er, "/api/Patient/GetHospitalPatient", "PatientVisitID", visit));
            // Still a single record: the one from registration, since the refused medical-record
            // post added nothing.
            Assert.Single(er.GetJson("/api/PatientVisitMedicalRecord/GetPatientVisitMedicalRecord/" + visit));
        }
    }
}
