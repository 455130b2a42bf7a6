/*
 * Exercises the hospital and ministry dashboards, the notification bell and its pages, device
 * push, and the report viewer. Every test calls Ward.NewHospital, so the per-hospital counts it
 * asserts hold only the patients it made itself. Patients are registered by an ER Doctor browser
 * and then placed or completed by other roles. The dashboards are read either by a Hospital
 * Manager for one hospital's ID, or by a Ministry Administrator with ID 0 for every hospital.
 * Ministry figures share the database with other tests, so they are checked on the test hospital's
 * own row or only as a lower bound.
 */
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Re3ayaApp.Tests
{
    /// <summary>The hospital and ministry dashboards, a user's notifications and the report viewer.</summary>
    public class DashboardNotificationTests
    {
        /// <summary>The number of rows a route says it saved; null when it refused with an error.</summary>
        static int? Saved(System.Func<JToken> call) { try { return (int)call(); } catch (System.Exception) { return null; } }

        /// <summary>
        /// Picks the test hospital's row out of a ministry-wide table. Single fails the test if
        /// that hospital is missing or listed twice.
        /// </summary>
        static JToken Row(JToken table, int hospital) => table.Single(r => (int)r["HospitalID"] == hospital);

        [Fact]
        public void PatientInIcuIsCountedOnTheHospitalAndMinistryDashboards()
        {
            var h = Ward.NewHospital();
            var l = Ward.NewLookups(h.Admin);
            var er = h.As("ER Doctor");
            var icu = h.As("ICU Doctor");
            // Two patients are registered. waiting is left unplaced, while inIcu gets a diagnosis
            // and then a bed with a ventilator, so each count below is 0, 1 or 2.
            var waiting = Ward.Register(er, h.ID, l, Browser.Unique("Patient "));
            var inIcu = Ward.Register(er, h.ID, l, Browser.Unique("Patient "));
            // The Covid-19 diagnosis is what later makes the Covid19 column of the ICU table read
            // 1.
            Ward.Ok(icu.PostJson("/api/PatientVisitDiagnose/Post", new { DiagnoseID = Ward.NewDiagnose(h.Admin, "Covid-19"), PatientVisitID = inIcu }));
            Ward.Ok(icu.PostJson("/api/PatientVisitResidence/Post", new { PatientVisitID = inIcu, HospitalBedID = Ward.NewBed(h, icu), HospitalVentilatorID = Ward.NewVentilator(h, icu) }));

            var manager = h.As("Hospital Manager");
            var d = manager.GetJson("/api/HospitalDashboard/GetDashboardData/" + h.ID);
            // Expected values: 2 visits in total, 1 on a bed, 1 on a bed with a ventilator and 1
            // waiting. The one bed made is occupied, so none is empty, and the one ventilator is
            // occupied.
            Assert.Equal(new[] { 2, 1, 1, 1, 1, 1, 0, 1 }, new[] { "PatientVisitTotalCount", "PatientVisitOnBedCount", "PatientVisitOnBedWithVentilatorCount",
                "PatientVisitWaitingCount", "BedTotalCount", "BedOccupiedCount", "BedEmptyCount", "VentilatorOccupiedCount" }.Select(k => (int)d[k]));
            var icuRow = manager.GetJson("/api/HospitalDashboard/MasterDashboardICUPatientTable/" + h.ID).Single();
            Assert.Equal(1, (int)icuRow["HospitalICUPatientCount"]);
            Assert.Equal(1, (int)icuRow["Covid19"]);
            Assert.Equal(1, (int)manager.GetJson("/api/HospitalDashboard/MasterDashboardWaitingPatientTable/" + h.ID).Single()["HospitalICUPatientCount"]);
            Assert.Equal(1, (int)manager.GetJson("/api/HospitalDashboard/MasterDashboardHospitalBedInUseTable/" + h.ID).Single()["Re3ayaGera7a"]);
            Assert.Equal(1, (int)manager.GetJson("/api/HospitalDashboard/MasterDashboardHospitalVentilatorInUseTable/" + h.ID).Single()["HospitalVentilatorCount"]);
            var statistic = manager.GetJson("/api/Dashboard/GetHospitalPatientStatistic/" + h.ID);
            Assert.Equal(2, (int)statistic["TotalPatients"]);
            Assert.Equal(1, (int)statistic["TotalMdico"]);
            var periods = manager.GetJson("/api/HospitalDashboard/GetHospitalDashboardData/" + h.ID);
            // Each Max…PatientVisitID is compared with the only visit of its kind, inIcu and
            // waiting respectively.
            Assert.Equal(inIcu, (int)periods["MaxICUPatientVisitID"]);
            Assert.Equal(waiting, (int)periods["MaxWaitingPatientVisitID"]);

            // The ministry user reads ID 0, which spans every hospital. For that reason, exact
            // counts are asserted only on this hospital's row, and the on-bed total is checked as
            // a lower bound.
            var ministry = Browser.As(h.Admin.NewUser("Ministry Administrator"));
            Assert.Equal(1, (int)Row(ministry.GetJson("/api/HospitalDashboard/MasterDashboardICUPatientTable/0"), h.ID)["HospitalICUPatientCount"]);
            Assert.True((int)ministry.GetJson("/api/HospitalDashboard/GetDashboardData/0")["PatientVisitOnBedCount"] >= 1);
        }

        [Fact]
        public void PatientWithIncompleteDataIsAMissedFollowUpUntilReceptionCompletesIt()
        {
            var h = Ward.NewHospital();
            var l = Ward.NewLookups(h.Admin);
            var er = h.As("ER Doctor");
            // One complete and one incomplete registration are made. Only the second must appear
            // in the missed-information list, and the doctor-transaction list is expected to be
            // empty.
            Ward.Register(er, h.ID, l, Browser.Unique("Patient "));
            var name = Browser.Unique("Patient ");
            var missing = Ward.Register(er, h.ID, l, name, complete: false);

            var manager = h.As("Hospital Manager");
            Assert.Equal(missing, (int)manager.GetJson("/api/HospitalDashboard/MissedPatientInformationRecordList/" + h.ID).Single()["PatientVisitID"]);
            Assert.Empty(manager.GetJson("/api/HospitalDashboard/MissedPatientDoctorTransactionList/" + h.ID));
            var counts = manager.GetJson("/api/HospitalDashboard/GetHospitalDashboardData/" + h.ID);
            Assert.Equal(1, (int)counts["MissedPatientInformationRecordCount"]);
            Assert.Equal(0, (int)counts["MissedPatientDoctorTransactionCount"]);
            // The ministry's figures count every hospital's patients (only this test makes patients with incomplete data).
            var other = Ward.NewHospital();
            Ward.Register(other.As("ER Doctor"), other.ID, Ward.NewLookups(other.Admin), Browser.Unique("Patient "), complete: false);
            // The count is at least 2: this hospital's incomplete patient and the other hospital's
            // both count. OldestWaitingPatientPeriod only has to be present.
            var all = Browser.As(h.Admin.NewUser("Ministry Administrator")).GetJson("/api/HospitalDashboard/GetHospitalDashboardData/0");
            Assert.True((int)all["MissedPatientInformationRecordCount"] >= 2);
            Assert.NotNull((int?)all["OldestWaitingPatientPeriod"]);

            var reception = h.As("Hospital Reception");
            // Reception reads the patient's key from the visit's info and saves full standard data
            // for that patient, including a relative. The visit must then drop out of this
            // hospital's missed list.
            var patient = (int)Ward.Info(reception, missing)["PatientID"];
            Ward.Ok(reception.PostJson("/api/ReceptionPatientManagement/EditStandardPatientData", new
            {
                ID = patient, FullName = name, Age = 40, NationalID = "29001011234568", Mobile1 = "01000000003",
                Relatives = new[] { new { RelativeTypeID = l.RelativeType, FullName = "Son", Mobile1 = "0100" } }
            }));
            Assert.Empty(manager.GetJson("/api/HospitalDashboard/MissedPatientInformationRecordList/" + h.ID));
        }

        [Fact]
        public void UserListsReadsAndHidesTheirNotifications()
        {
            var h = Ward.NewHospital();
            var l = Ward.NewLookups(h.Admin);
            // The ER doctor is made by name here, not through h.As, because the sender's name and
            // user row are checked further down.
            var erName = h.Admin.NewUser("ER Doctor", h.ID);
            var er = Browser.As(erName);
            var m = h.As("ICU Manager");
            var first = Browser.Unique("Patient ");
            Ward.Register(er, h.ID, l, first);
            Ward.Register(er, h.ID, l, Browser.Unique("Patient "));

            var bell = m.GetJson("/api/Notification/GetNotification?index=0");
            // Two registrations give the ICU Manager two notifications, both unread and both sent
            // by the ER doctor.
            Assert.Equal(2, (int)bell["UnReadCount"]);
            var items = bell["EmployeeNotificationList"];
            Assert.All(items, n => Assert.Equal("User " + erName, (string)n["EmployeeName"]));
            Assert.All(items, n => Assert.Equal("/Forms/ICUPatientManagement", (string)n["PageUrl"]));
            // The lower Id is read and the higher one hidden. Afterwards one notification is
            // unread and one is not hidden.
            int older = items.Min(n => (int)n["Id"]), newer = items.Max(n => (int)n["Id"]);
            Assert.Equal(1, (int)m.PostJson("/api/Notification/ReadNotification?notificationid=" + older, new { }));
            Assert.Equal(1, (int)m.PostJson("/api/Notification/HideNotification?notificationid=" + newer, new { }));

            bell = m.GetJson("/api/Notification/GetNotification?index=0");
            Assert.Equal(1, (int)bell["UnReadCount"]);
            Assert.Equal(1, (int)bell["UnHideCount"]);
            var day = m.GetJson("/api/Notification/GetNotificationPage?index=0").Single();
            // Ordered by Id, the older (read) notification is not hidden and the newer one is.
            // IsHidien is the route's field name as it stands.
            Assert.Equal(new[] { false, true }, day["AllDateNotificationList"].OrderBy(n => (int)n["Id"]).Select(n => (bool)n["IsHidien"]));
            Assert.Equal(2, (int)m.GetJson("/api/UserNotification/GetUserNotificationDayList").Single()["NotificationCount"]);
            // NotificationTitle4 of one notification carries the first patient's name.
            Assert.Contains(Ward.Notes(m), n => (string)n["NotificationTitle4"] == first);

            // Both routes answer 1. After them, the bell shows no unread and no unhidden
            // notifications.
            Assert.Equal(1, (int)m.PostJson("/api/Notification/ClearNotificationCount", new { }));
            Assert.Equal(1, (int)m.PostJson("/api/Notification/HideAllNotification", new { }));
            bell = m.GetJson("/api/Notification/GetNotification?index=0");
            Assert.Equal(0, (int)bell["UnReadCount"]);
            Assert.Equal(0, (int)bell["UnHideCount"]);
            // "Show all" of the bell lists every notification, hidden ones included, also from a sender without a picture.
            Assert.Equal(2, m.GetJson("/api/Notification/BindallNofification").Count());
            // The sender's name is shown as text, also when the sender's picture is left blank.
            var sender = (string)Ward.Rows(h.Admin, "/api/UserManagment/GetAll", "UserName", erName).Single()["ID"];
            // Sets the sender's full name to text containing markup and the picture to blank. The
            // list must show the name encoded as A&lt;b&gt;B after the job title, so markup in a
            // name is never rendered.
            Ward.Ok(h.Admin.PostJson("/api/UserManagment/Post", new { ID = sender, UserFullName = "A<b>B", JobTitle = "ER Doctor", ImageProfileUrl = "", HospitalId = h.ID }));
            Assert.All(m.GetJson("/api/Notification/BindallNofification"), n => Assert.EndsWith("> ER Doctor - A&lt;b&gt;B", (string)n["EmployeeName"]));
        }

        [Fact]
        public void NotifiedUserSignedInWithADeviceKeyGetsAPushToThatDevice()
        {
            var h = Ward.NewHospital();
            var l = Ward.NewLookups(h.Admin);
            var manager = h.Admin.NewUser("ICU Manager", h.ID);
            var token = Browser.Unique("device-token-");
            // A fresh browser signs the manager in only to register the device token and id; that
            // session is not used again.
            new Browser().SignIn(manager, manager + "@Pw1", token, "device-1");
            Ward.Register(h.As("ER Doctor"), h.ID, l, Browser.Unique("Patient "));
            // Browser.Sent returns every message logged so far, so the check looks for any push
            // whose Tokens include this run's unique token.
            Assert.Contains(Browser.Sent(), m => (string)m["Kind"] == "push" && m["Tokens"].Values<string>().Contains(token));
        }

        [Fact]
        public void NotificationRoutesActOnlyOnTheSignedInUsersOwnNotifications()
        {
            var h = Ward.NewHospital();
            var l = Ward.NewLookups(h.Admin);
            var er = h.As("ER Doctor");
            var m = h.As("ICU Manager");
            Ward.Register(er, h.ID, l, Browser.Unique("Patient "));
            // Single holds because the one registration gives the ICU Manager exactly one
            // notification.
            var id = (int)m.GetJson("/api/Notification/GetNotification?index=0")["EmployeeNotificationList"].Single()["Id"];

            // The ER doctor, who sent it, has no notifications of their own.
            Assert.Equal(0, (int)er.GetJson("/api/Notification/GetNotification?index=0")["UnAllCount"]);
            // Saved turns an error answer into null. The check therefore passes whether the route
            // refuses or reports a count other than 1 for another user's notification.
            Assert.NotEqual(1, Saved(() => er.PostJson("/api/Notification/ReadNotification?notificationid=" + id, new { })));
            Assert.NotEqual(1, Saved(() => er.PostJson("/api/Notification/HideNotification?notificationid=" + id, new { })));
            // Reading all as the ER doctor touches none of the manager's notifications; the checks
            // below confirm it is still unread and unhidden.
            Assert.Equal(0, (int)er.PostJson("/api/Notification/ReadAllNotification", new { }));
            var bell = m.GetJson("/api/Notification/GetNotification?index=0");
            Assert.Equal(1, (int)bell["UnReadCount"]);
            Assert.Equal(1, (int)bell["UnHideCount"]);
            // Reading all reads the hidden unread ones too.
            Assert.Equal(1, (int)m.PostJson("/api/Notification/HideNotification?notificationid=" + id, new { }));
            // Answers 1 even though that notification is hidden.
            Assert.Equal(1, (int)m.PostJson("/api/Notification/ReadAllNotification", new { }));
            Assert.Equal(0, (int)m.GetJson("/api/Notification/GetNotification?index=0")["UnReadCount"]);
            // A fresh browser has no session, and redirects are off. It must not get 200, because
            // following a redirect could land on the login page with status 200.
            Assert.NotEqual(HttpStatusCode.OK, new Browser(followRedirects: false).Get("/api/Notification/GetNotification?index=0").Status);
        }

        [Fact]
        public void ReportViewerAnswersWithoutALicenceWithItsNoReportMessage()
        {
            var h = Ward.NewHospital();
            var reception = h.As("Hospital Reception");
            foreach (var name in new[] { "OutPatientBarCode", "OutPatientMedicalReport" })
            {
                // Even without a licence, the viewer page must answer 200 and show its message
                // rather than an error status, for both report names.
                var page = reception.Get("/Forms/ReportViewer?name=" + name + "&transid=1");
                Assert.Equal(HttpStatusCode.OK, page.Status);
                Assert.Contains("No report can be shown: the report viewer has no licence.", page.Html);
            }
        }
    }
}
