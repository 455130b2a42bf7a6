/*
 * Web API endpoints for a hospital staff app. They cover the monthly doctor shift calendar and
 * shift lookup, doctor check-in and check-out, activity point logging, profile header totals, and
 * activity and notification feeds grouped by day. Every endpoint uses the class's shared _db
 * context, and most key their queries on _userId. PostShiftAttendanceLog saves the shift and log
 * first, then fires a notification and calls PostDoctorActivity, so one check-in writes rows in
 * two saves. Failures come back as status strings inside a 200 response rather than as HTTP error
 * codes, so clients must inspect the body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using Re3ayaApp.Models;

namespace Re3ayaApp.Controllers
{
    public partial class DefaultController : ApiController
    {
        /// <summary>
        /// Returns every non-deleted shift in the calendar month that contains currentdate; a date
        /// in March gives the range 1 March 00:00 to 31 March 00:00. A caller whose user record has
        /// no HospitalId sees shifts from all hospitals, otherwise only their own hospital's.
        /// </summary>
        [HttpGet, Route("api/DoctorShift/GetAllDoctorShift/{currentdate}")]
        public IHttpActionResult GetAllDoctorShift(string currentdate)
        {
            // Parsing follows the server's current culture, and an unparsable string throws here;
            // this method has no try/catch.
            DateTime _currentdate = Convert.ToDateTime(currentdate);
            DateTime _startDate = new DateTime(_currentdate.Year, _currentdate.Month, 1);
            DateTime _endDate = _startDate.AddMonths(1).AddDays(-1);

            // First throws when no user row matches _userId, so an unknown user gets an exception
            // rather than an empty list.
            var _currentUserHospitalID = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
            // Filtering runs in the database; AsEnumerable moves the DateTime + TimeSpan
            // arithmetic in the projection into memory. When TimeTo is at or before TimeFrom the
            // end moves to the next day: TimeFrom 20:00 and TimeTo 08:00 on day 10 give an end of
            // day 11 08:00, and equal times give a 24-hour shift.
            var _listDoctorShift = _db.DoctorShifts.Where(r => !r.IsDeleted && r.AttendanceDate >= _startDate && r.AttendanceDate <= _endDate && (_currentUserHospitalID == null || r.HospitalShift.HospitalID == _currentUserHospitalID)).AsEnumerable().Select(r =>
                    new
                    {
                        r.ID,
                        DoctorName = r.Doctor.AspNetUser.UserFullName,
                        r.HospitalShift.Name,
                        r.HospitalShift.Prefix,
                        StartEvent = (r.AttendanceDate + r.HospitalShift.TimeFrom),
                        EndEvent = (r.AttendanceDate + r.HospitalShift.TimeTo).AddDays(r.HospitalShift.TimeTo <= r.HospitalShift.TimeFrom ? 1 : 0),
                        HospitalName = r.HospitalShift.Hospital.HospitalName,
                        r.AttendanceDate,
                    }).ToList();

            return Ok(_listDoctorShift);
        }

        /// <summary>
        /// Returns the shift's editable fields plus its hospital taken through HospitalShift; with
        /// no matching id the body is null.
        /// </summary>
        [HttpGet, Route("api/DoctorShift/GetByID/{id}")]
        public IHttpActionResult GetDoctorShiftByID(int id)
        {
            // ID is a key, so the list holds at most one row, and LastOrDefault turns an empty
            // result into null.
            var _model = _db.DoctorShifts.Where(x => x.ID == id).AsEnumerable().Select(r =>
                    new
                    {
                        r.ID,
                        r.DoctorID,
                        r.AttendanceDate,
                        r.HospitalShiftID,
                        r.HospitalShift.HospitalID,
                    }).ToList().LastOrDefault();

            return Ok(_model);
        }

        /// <summary>
        /// Records a doctor arriving (AttendanceType true) or leaving (false) on a given shift. The
        /// same timestamp is written to the shift and to a new AttendanceLog row. Returns "ok",
        /// "Error", a no-shift message, or the exception text.
        /// </summary>
        [HttpPost, Route("api/ShiftAttendanceLog/Post")]
        public IHttpActionResult PostShiftAttendanceLog(AttendanceLogCustom data)
        {
            try
            {
                // Server local time, not UTC. One value is reused so the shift and the log row
                // show the exact same moment.
                DateTime _currentDateTime = DateTime.Now;

                // SingleOrDefault throws if more than one shift shares the ID; the catch below
                // turns that into a message string.
                var _doctorShift = _db.DoctorShifts.SingleOrDefault(x => x.ID == data.DoctorShiftID);

                if (_doctorShift != null)
                {
                    // A repeat check-in of the same type overwrites the earlier time on the shift,
                    // while each call still adds its own log row.
                    if (data.AttendanceType)
                        _doctorShift.AttendanceTime = _currentDateTime;
                    else
                        _doctorShift.LeavingTime = _currentDateTime;

                    AttendanceLog logObj = new AttendanceLog
                    {
                        DoctorID = _doctorShift.DoctorID,
                        AttendanceType = data.AttendanceType,
                        AttendanceTime = _currentDateTime,
                    };

                    _db.AttendanceLogs.Add(logObj);

                    // One SaveChanges commits both the shift update and the new log row. After it,
                    // logObj.ID holds the database-generated key that the notification calls need.
                    int _savedCount = _db.SaveChanges();

                    if (_savedCount > 0)
                    {
                        // The notification and activity steps run only after the save. An
                        // exception here is caught below and reported even though the attendance
                        // is already stored.
                        Classes.NotificationManager _notificationManager = new Classes.NotificationManager();

                        if (logObj.AttendanceType)
                        {
                            _notificationManager.AssignDoctorAttendanceFireNotification(_doctorShift.ID, logObj.ID);
                            // Called as a plain method, not over HTTP. It saves again on the same
                            // _db and logs against _userId, and its result is discarded, so a
                            // failed activity insert still ends in "ok".
                            PostDoctorActivity(new AspNetUserLogCustom { ParameterID = _doctorShift.ID, ActivityTypeEnum = Classes.ActivityTypeEnum.AssignDoctorAttendance });
                        }
                        else
                        {
                            _notificationManager.AssignDoctorLeavingFireNotification(_doctorShift.ID, logObj.ID);
                            PostDoctorActivity(new AspNetUserLogCustom { ParameterID = _doctorShift.ID, ActivityTypeEnum = Classes.ActivityTypeEnum.AssignDoctorLeaving });
                        }

                        return Ok("ok");
                    }
                    else
                        return Ok("Error");
                }
                else
                {
                    return Ok("There is no shift to attend");
                }
            }
            catch (Exception ex)
            {
                // Both messages are concatenated; the null-conditional leaves the inner part empty
                // when there is no inner exception.
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Reports whether the current user, as a doctor, is checked in right now. It returns an
        /// empty string for users with no non-deleted doctor record.
        /// </summary>
        [HttpGet, Route("api/AttendanceLog/GetLastAttendanceType")]
        public IHttpActionResult GetLastAttendanceType()
        {
            var _doctor = _db.Doctors.FirstOrDefault(x => x.DoctorUserId == _userId && !x.IsDeleted);

            if (_doctor != null)
            {
                DateTime _currentDate = DateTime.Now;

                // The stored procedure's full result is materialized, then filtered in memory. A
                // shift matches when now lies inside its allowed attendance-to-leaving window and
                // it has an attendance time but no leaving time.
                var _lastshiftandshiftlogs = _db.sp_GetDoctorShiftList(_doctor.ID).ToList().Where(x => x.DoctorAttendanceDateTimeAllowed <= _currentDate
                            && x.DoctorLeavingDateTimeAllowed >= _currentDate
                            && x.DoctorAttendanceTime.HasValue
                            && !x.DoctorLeavingTime.HasValue).ToList();

                // The first Arabic status text is returned when at least one shift is open;
                // otherwise the second one is returned.
                if (_lastshiftandshiftlogs.Count>0)
                {
                    return Ok("متصل");
                }
                else
                    return Ok("غير متصل");

            }
            else
                return Ok("");
        }

        /// <summary>
        /// Lists the doctors of the given hospital other than userid, for picking a colleague.
        /// </summary>
        [HttpGet, Route("api/DoctorActivity/GetOtherDoctorList/{userid}/{hospitalid}")]
        public IHttpActionResult GetOtherDoctorList(string userid, int hospitalid)
        {
            // A null userid or a hospitalid of zero or less skips the query and yields an empty
            // string.
            if (userid != null && hospitalid > 0)
            {
                var _list = _db.Doctors.Where(x => !x.IsDeleted && x.AspNetUser.HospitalId == hospitalid && x.DoctorUserId != userid).AsEnumerable().Select(x =>
                    new
                    {
                        DoctorID = x.ID,
                        UserId = x.AspNetUser.Id,
                        FullName = x.AspNetUser.UserFullName,
                        ImageProfileUrl = string.IsNullOrEmpty(x.AspNetUser.ImageProfileUrl) ? "" : x.AspNetUser.ImageProfileUrl.Replace("~", "")
                    }).ToList();

                // No matches give an empty string instead of an empty array, so clients must
                // handle both response shapes.
                if (_list.Count > 0)
                    return Ok(_list);
                else
                    return Ok("");
            }
            else
                return Ok("");
        }

        /// <summary>
        /// Adds one points entry for the current user. The activity type comes from the enum's
        /// integer value used as the ActivityTypes primary key. Returns "" when no such type
        /// exists.
        /// </summary>
        [HttpPost, Route("api/DoctorActivity/Post")]
        public IHttpActionResult PostDoctorActivity(AspNetUserLogCustom data)
        {
            try
            {
                ActivityType _activityType = _db.ActivityTypes.Find((int) data.ActivityTypeEnum);

                if (_activityType != null)
                {
                    AspNetUserLog _aspNetUserLog = new AspNetUserLog();

                    _aspNetUserLog.UserId = _userId;
                    _aspNetUserLog.ActivityTypeID = _activityType.ID;
                    _aspNetUserLog.InsertionDate = DateTime.Now;
                    // Points are copied when the entry is inserted, so later edits to the activity
                    // type's PointCount leave past entries unchanged.
                    _aspNetUserLog.PointCount = _activityType.PointCount;

                    // Each optional reference is stored only when positive; zero or a negative
                    // value leaves the column at its default.
                    if (data.ParameterID > 0)
                        _aspNetUserLog.ParameterID = data.ParameterID;

                    if (data.PatientVisitID > 0)
                        _aspNetUserLog.PatientVisitID = data.PatientVisitID;

                    if (data.PatientVisitResidenceID > 0)
                        _aspNetUserLog.PatientVisitResidenceID = data.PatientVisitResidenceID;

                    if (data.PatientVisitMedicalRecordID > 0)
                        _aspNetUserLog.PatientVisitMedicalRecordID = data.PatientVisitMedicalRecordID;

                    _db.AspNetUserLogs.Add(_aspNetUserLog);

                    int _savedCount = _db.SaveChanges();

                    if (_savedCount > 0)
                    {
                        return Ok("ok");
                    }
                    else
                        return Ok("Error");
                }
                else
                    return Ok("");
            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Profile header for the current user. The prize count is the number of activity log rows
        /// and the point count is their PointCount total, which is 0 with no logs.
        /// </summary>
        [HttpGet, Route("api/DoctorActivity/GetDoctorHeaderData")]
        public IHttpActionResult GetDoctorHeaderData()
        {
            var _model = _db.AspNetUsers.Where(r => r.Id == _userId).AsEnumerable().Select(r =>
                new
                {
                    r.Id,
                    ActivityPrizeCount = r.AspNetUserLogs.Count(),
                    ActivityPointCount = r.AspNetUserLogs.Sum(x => x.PointCount),
                    r.JobTitle,
                    r.UserFullName,
                    ImageProfileUrl = string.IsNullOrEmpty(r.ImageProfileUrl) ? "/assets-custom/images/img/Avatar-512.png" : r.ImageProfileUrl.Replace("~", ""),
                }).ToList().LastOrDefault();

            return Ok(_model);
        }

        /// <summary>
        /// Builds the same header shape for any user id given in the route instead of the caller.
        /// </summary>
        [HttpGet, Route("api/DoctorActivity/GetDoctorHeaderData/{currentuserid}")]
        public IHttpActionResult GetDoctorHeaderData(string currentuserid)
        {
            var _model = _db.AspNetUsers.Where(r => r.Id == currentuserid).AsEnumerable().Select(r =>
                new
                {
                    r.Id,
                    ActivityPrizeCount = r.AspNetUserLogs.Count(),
                    ActivityPointCount = r.AspNetUserLogs.Sum(x => x.PointCount),
                    r.JobTitle,
                    r.UserFullName,
                    ImageProfileUrl = string.IsNullOrEmpty(r.ImageProfileUrl) ? "/assets-custom/images/img/Avatar-512.png" : r.ImageProfileUrl.Replace("~", ""),
                }).ToList().LastOrDefault();

            return Ok(_model);
        }

        /// <summary>
        /// Groups a user's activity rows by distinct ActivityDate value, in the order dates first
        /// appear in the procedure result. Each group gets its count, point total, rows and a
        /// label.
        /// </summary>
        [HttpGet, Route("api/DoctorActivity/GetDoctorActivityHistory/{currentuserid}")]
        public IHttpActionResult GetDoctorActivityHistory(string currentuserid)
        {
            var _list = _db.sp_GetUserActivityList(currentuserid).ToList();

            // .Value throws if any row has a null ActivityDate. Grouping uses the exact DateTime,
            // so values with different times of day form separate groups.
            var _activitydates = _list.Select(r => r.ActivityDate.Value).Distinct().ToList();

            List<ActivityDateCustom> _listActivityDate = new List<ActivityDateCustom>();

            if (_activitydates.Count > 0)
            {
                for (int i = 0; i < _activitydates.Count; i++)
                {
                    var _activityDateCustomObj = new ActivityDateCustom();

                    _activityDateCustomObj.ActivityDate = _activitydates[i];
                    // Each Where is evaluated at once by Count, Sum or ToList inside the
                    // iteration, so the lambdas read the current index i, not its final value. The
                    // list is rescanned once per date.
                    _activityDateCustomObj.ActivityCount = _list.Where(r => r.ActivityDate == _activitydates[i]).Count();
                    _activityDateCustomObj.ActivityPointCount = _list.Where(r => r.ActivityDate == _activitydates[i]).Sum(r => r.PointCount);
                    // The label is the day number and the month name in the server culture; a date
                    // of 5 March gives "5 March".
                    _activityDateCustomObj.ActivityDateFormat = string.Format("{0} {1}", _activitydates[i].Date.Day, _activitydates[i].Date.ToString("MMMM"));
                    _activityDateCustomObj.ActivityList = _list.Where(r => r.ActivityDate == _activitydates[i]).ToList();

                    _listActivityDate.Add(_activityDateCustomObj);
                }
            }

            return Ok(_listActivityDate);
        }

        /// <summary>
        /// The current user's notifications grouped by distinct NotificationDate in first-seen
        /// order, each group with a count, a list and a day label.
        /// </summary>
        [HttpGet, Route("api/UserNotification/GetUserNotificationDayList")]
        public IHttpActionResult GetUserNotificationDayList()
        {
            var _list = _db.sp_GetUserNotificationList(_userId).ToList();

            // As with activities, .Value throws on a null date, and differing times of day produce
            // separate groups.
            var _notificationdates = _list.Select(r => r.NotificationDate.Value).Distinct().ToList();

            List<NotificationDateCustom> _listNotificationDate = new List<NotificationDateCustom>();

            if (_notificationdates.Count > 0)
            {
                for (int i = 0; i < _notificationdates.Count; i++)
                {
                    var _notificationDateCustomObj = new NotificationDateCustom();

                    _notificationDateCustomObj.NotificationDate = _notificationdates[i];
                    _notificationDateCustomObj.NotificationCount = _list.Where(r => r.NotificationDate == _notificationdates[i]).Count();
                    // The count compares the full value while the list compares against its date
                    // part. The two agree when NotificationDate values carry no time of day.
                    _notificationDateCustomObj.NotificationList = _list.Where(r => r.NotificationDate == _notificationdates[i].Date).ToList();
                    _notificationDateCustomObj.NotificationDateFormat = string.Format("{0} {1}", _notificationdates[i].Date.Day, _notificationdates[i].Date.ToString("MMMM"));

                    _listNotificationDate.Add(_notificationDateCustomObj);
                }
            }
            return Ok(_listNotificationDate);
        }

        /// <summary>
        /// The same notification rows as the day list, returned flat without grouping.
        /// </summary>
        [HttpGet, Route("api/UserNotification/GetUserNotificationList")]
        public IHttpActionResult GetUserNotificationList()
        {
            var _list = _db.sp_GetUserNotificationList(_userId).ToList();

            return Ok(_list);
        }

        #region CustomClass
        /// <summary>
        /// The nested classes below hold properties only, with no logic; ID fields are plain ints,
        /// while the user shape's ID is a string.
        /// </summary>
        public class HospitalCustom
        {
            public int ID { get; set; }
            public string HospitalName { get; set; }
            public string HospitalAddress { get; set; }
            public string HospitalLogoUrl { get; set; }
            public string Longitude { get; set; }
            public string Latitude { get; set; }
        }

        public class HospitalCareTypeCustom
        {
            public int ID { get; set; }
            public string Title { get; set; }
        }

        public class HospitalRoomCustom
        {
            public int ID { get; set; }
            public string RoomNo { get; set; }
            public string RoomTitle { get; set; }
            public int HospitalID { get; set; }
            public int? HospitalCareTypeID { get; set; }
        }

        public class HospitalBedCustom
        {
            public int ID { get; set; }
            public string BedNo { get; set; }
            public int HospitalRoomID { get; set; }
            /// <summary>
            /// The care types are kept as one string, not a collection.
            /// </summary>
            public string HospitalCareTypeList { get; set; }
            public int HospitalEquipmentStateID { get; set; }
        }

        public class RtcHospitalBedState
        {
            public int ID { get; set; }
            public int HospitalBedID { get; set; }
            public int HospitalEquipmentStateID { get; set; }
            public string HospitalBedStateRemark { get; set; }
            /// <summary>
            /// Costs here and in HospitalVentilatorStateCustom are single-precision floats.
            /// </summary>
            public float HospitalEquipmentCost { get; set; }
        }

        public class RelativeTypeCustom
        {
            public int ID { get; set; }
            public string Title { get; set; }
        }

        public class OutingReasonCustom
        {
            public int ID { get; set; }
            public string ReasonTitle { get; set; }
            public bool ICUAllowed { get; set; }
            public bool ReceptionAllowed { get; set; }
        }

        public class HospitalVentilatorCustom
        {
            public int ID { get; set; }
            public int HospitalID { get; set; }
            public string VentilatorNo { get; set; }
            public string VentilatorSerialNo { get; set; }
            public int HospitalEquipmentStateID { get; set; }
        }

        public class HospitalEquipmentStateCustom
        {
            public int ID { get; set; }
            public string Title { get; set; }
            /// <summary>
            /// These flags are independent booleans, so a single state can be allowed for beds,
            /// ventilators, use and cost at the same time.
            /// </summary>
            public bool HospitalBedAllowed { get; set; }
            public bool HospitalVentilatorAllowed { get; set; }
            public bool HospitalUsingAllowed { get; set; }
            public bool HospitalCostAllowed { get; set; }
        }

        public class HospitalVentilatorStateCustom
        {
            public int ID { get; set; }
            public int HospitalVentilatorID { get; set; }
            public int HospitalEquipmentStateID { get; set; }
            public string HospitalVentilatorRemarks { get; set; }
            public float HospitalEquipmentCost { get; set; }
        }

        public class DiagnoseCustom
        {
            public int ID { get; set; }
            /// <summary>
            /// Nullable, so an entry can have no parent.
            /// </summary>
            public int? ParentID { get; set; }
            public string DiagnoseTitle { get; set; }
        }

        public class PatientStateCustom
        {
            public int ID { get; set; }
            public string Title { get; set; }
            public bool IsReceptionState { get; set; }
            public bool IsIntensiveCareState { get; set; }
        }

        public class PatientVisitCareCustom
        {
            public string HospitalCareRemark { get; set; }
            public int HospitalCareTypeID { get; set; }
            public int PatientVisitID { get; set; }
        }

        public class UserManagmentCustom
        {
            public string ID { get; set; }
            public int? HospitalId { get; set; }
            public string Email { get; set; }
            /// <summary>
            /// Carries a plain password string alongside the profile fields.
            /// </summary>
            public string Password { get; set; }
            public string UserName { get; set; }
            public string ImageProfileUrl { get; set; }
            public string UserFullName { get; set; }
            public string NationalID { get; set; }
            public string Mobile1 { get; set; }
            public string Mobile2 { get; set; }
            public string JobTitle { get; set; }
            public string RoleID { get; set; }
        }

        public partial class PatientCustom
        {
            /// <summary>
            /// Declared partial, so other declarations may add members. Birth, registration and
            /// discharge dates are strings, and parsing them is left to the code that reads them.
            /// </summary>
            public int ID { get; set; }
            public string FullName { get; set; }
            public string BirthDate { get; set; }
            public string NationalID { get; set; }
            public string InsuranceNo { get; set; }
            public string Mobile1 { get; set; }
            public string Mobile2 { get; set; }
            public int? OxygenLevel { get; set; }
            /// <summary>
            /// Nullable bool, so null means the value was not given.
            /// </summary>
            public bool? Sex { get; set; }
            public int HospitalID { get; set; }
            public int? Age { get; set; }
            public string RegistrationDate { get; set; }
            public string DischargeDate { get; set; }
            public int? OutingReasonID { get; set; }
        }

        #endregion

    }
}
