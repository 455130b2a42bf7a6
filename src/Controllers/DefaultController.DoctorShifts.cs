/*
 * Web API endpoints that schedule doctors onto hospital shifts. They list a hospital's shifts for
 * a picker, create or edit a doctor's shift assignment after an overlap check, soft-delete an
 * assignment, record a confirmation with actual times, and list the signed-in doctor's past and
 * upcoming shifts. Every action works through the controller's shared _db context, and the write
 * actions stamp _userId. Writes report "ok" or "Error" from SaveChanges. The write actions return
 * caught exceptions as a 200 response carrying the message text. The overlap check and both list
 * actions read rows from sp_GetDoctorShiftList, which supplies the computed shift date-times.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Security;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.Data.Entity.Spatial;
using System.Net.Http;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Re3ayaApp.Models;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using System.Security.Principal;
using Microsoft.AspNet.Identity.EntityFramework;
using System.Data.Entity.SqlServer;
using System.Transactions;
using System.Data.Entity;
namespace Re3ayaApp.Controllers
{
    public partial class DefaultController : ApiController
    {
        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("api/DoctorShift/GetDoctorAllowedShiftList/{id}")]
        public IHttpActionResult GetDoctorAllowedShiftList(int id, string term="")
        {
            try
            {
               
                // Single throws when no doctor or more than one doctor has this id, and a doctor
                // without a linked user throws as well; the catch turns either case into a 500
                // response.
                int? _hospitalid = _db.Doctors.Single(r =>r.ID==id).AspNetUser.HospitalId;
                if (_hospitalid !=null)
                { 
                // AsEnumerable moves the projection into memory, because building a DateTime from
                // the TimeSpan ticks and formatting it can't be sent to SQL. new DateTime(ticks)
                // puts the time of day on the first calendar day so it can be formatted, e.g.
                // 08:30 becomes "8:30 AM" under an en-US culture.
                var _shiftlist = _db.HospitalShifts.Where(r =>r.IsDeleted==false && r.HospitalID== _hospitalid).AsEnumerable().Select(r => new
                {
                    _id = r.ID,
                    _name = r.Name,
                    _prefix = r.Prefix,
                    _timefrom = r.TimeFrom,
                    _timeto = r.TimeTo,
                    _namerange = r.Name + " ( " + new DateTime(r.TimeFrom.Ticks).ToShortTimeString() + " )  >>  ( " + new DateTime(r.TimeTo.Ticks).ToShortTimeString() + " ) "
                }).ToList();
                  

                    // Case-insensitive substring match on the shift name; the name is lowercased
                    // and trimmed, the term is only lowercased.
                    if (!string.IsNullOrEmpty(term))
                        _shiftlist = _shiftlist.Where(a => a._name.ToLower().Trim().Contains(term.ToLower())).ToList();
                   
                        // Only the id and name leave the method, as id/text pairs.
                        return Ok( _shiftlist.Select(a => new { id = a._id, text = a._name}).ToList());
                   
                   
                }
                else { return Ok(new object[0]); }
            }
            catch (Exception) { return InternalServerError(); }
        }


        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/DoctorShift/Post")]
        public IHttpActionResult PostDoctorShift(DoctorShiftCustom data)
        {
            // Any exception, including a missing shift, comes back as a 200 response whose body is
            // the exception message text.
            try
            {
                var _doctorid = data.DoctorID;
                var _HospitalShiftID = data.HospitalShiftID;
                var _AttendanceDate = Convert.ToDateTime(data.AttendanceDate);
                // An unknown shift id gives null here, and the next line then throws into the
                // catch.
                var _HospitalShift = _db.HospitalShifts.SingleOrDefault(x => x.ID == _HospitalShiftID);
                // The shift's TimeSpan bounds are added to the attendance date, giving absolute
                // start and end times for that day.
                var _AttendTime = _AttendanceDate + _HospitalShift.TimeFrom;
                var _LeaveTime = _AttendanceDate + _HospitalShift.TimeTo;
                // A shift that crosses midnight ends on the next day: 22:00–06:00 on the 10th
                // becomes the 10th 22:00 to the 11th 06:00. Equal bounds become a 24-hour shift.
                if (_LeaveTime <= _AttendTime) _LeaveTime = _LeaveTime.AddDays(1);
                // Two intervals overlap when each starts before the other ends. Shifts that only
                // touch do not clash: an existing shift ending at 08:00 allows a new one starting
                // at 08:00. The row being edited is excluded so it can't clash with itself.
                var _datelist = _db.sp_GetDoctorShiftList(_doctorid).AsEnumerable().Where(x => x.DoctorShiftID != data.ID &&
                                x.HospitalShiftDateTimeFrom < _LeaveTime && x.HospitalShiftDateTimeTo > _AttendTime).ToList();

                // On a clash nothing is saved and the Arabic conflict message is returned as a 200
                // response.
                if (_datelist.Count > 0) { return Ok("الطبيب لديه وردية متقاطعة مع الوردية المحددة حاليا "); }
                else
                {
                    // A positive ID edits an existing assignment; otherwise a new row is inserted.
                    if (data.ID > 0)
                    {

                        var doctorshift = _db.DoctorShifts.FirstOrDefault(r => r.ID == data.ID);
                        // If the ID matches no row, nothing is changed, SaveChanges writes zero
                        // rows and the result is "Error".
                        if (doctorshift != null)
                        {

                            doctorshift.DoctorID = data.DoctorID;
                            doctorshift.HospitalShiftID = data.HospitalShiftID;
                            doctorshift.AttendanceDate = Convert.ToDateTime(data.AttendanceDate);
                        }
                    }
                    else
                    {
                        var _attendancedate = Convert.ToDateTime(data.AttendanceDate);
                        var _doctorshift = new DoctorShift
                        {
                            DoctorID = data.DoctorID,
                            HospitalShiftID = data.HospitalShiftID,
                            AttendanceDate = _attendancedate,
                            IsDeleted=false,
                            InsertionDate=DateTime.Now,
                            UserId = _userId
                            };
                        _db.DoctorShifts.Add(_doctorshift);
                    }
                    // SaveChanges returns the number of rows written, so zero rows is reported as
                    // "Error".
                    var result = _db.SaveChanges() > 0 ? "ok" : "Error";
                    return Ok(result);
                }
            }
            catch (Exception ex) { return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message); }
        }


        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/DoctorShift/Delete")]
        public IHttpActionResult DeleteDoctorShift(DoctorShiftCustom data)
        {
            try
            {
                // Find returns null for an unknown ID, the next line then throws, and the catch
                // returns the message text.
                var doctorshift = _db.DoctorShifts.Find(data.ID);
                // A soft delete: the row stays and is flagged, with who deleted it and when.
                doctorshift.IsDeleted = true;
                doctorshift.DeletionUserId = _userId;
                doctorshift.DeletionDate = DateTime.Now;
                var result = _db.SaveChanges() > 0 ? "ok" : "Error";
                return Ok(result);
                
            }
            catch (Exception ex) { return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message); }
        }


        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/DoctorShiftConfirmation/Post")]
        public IHttpActionResult PostDoctorShiftConfirmation(DoctorShiftCustom data)
        {
            try
            {

                var doctorshift = _db.DoctorShifts.FirstOrDefault(r => r.ID == data.ID);
                if (doctorshift != null)
                {
                    // IsConfirmed is set true whatever ConfirmationState holds; the submitted
                    // state itself goes to ConfirmState.
                    doctorshift.IsConfirmed = true;
                    doctorshift.ConfirmationUserId = _userId;
                    doctorshift.ConfirmationTime = DateTime.Now;
                    doctorshift.ConfirmState = Convert.ToBoolean(data.ConfirmationState);

                    if (data.ConfirmationTimeFrom!=null)
                        { doctorshift.ConfirmationTimeFrom = Convert.ToDateTime(data.ConfirmationTimeFrom); }

                    // An end time at or before the start time is moved to the next day, e.g. 22:00
                    // to 06:00. When ConfirmationTimeFrom is null, Convert.ToDateTime yields
                    // DateTime.MinValue, so the end time is kept as given.
                    if (data.ConfirmationTimeTo != null)
                        {
                            if (Convert.ToDateTime(data.ConfirmationTimeTo) <= Convert.ToDateTime(data.ConfirmationTimeFrom))
                            { doctorshift.ConfirmationTimeTo = Convert.ToDateTime(data.ConfirmationTimeTo).AddDays(1);}
                            else
                            { doctorshift.ConfirmationTimeTo = Convert.ToDateTime(data.ConfirmationTimeTo); }
                        }

                }
                // An unknown ID leaves nothing to save, so the result is "Error".
                var result = _db.SaveChanges() > 0 ? "ok" : "Error";
                return Ok(result);
            }
            catch (Exception ex) { return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message); }
        }


        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("api/DoctorShift/GetDoctorAttendanceShiftList")]
        public IHttpActionResult GetDoctorAttendanceShiftList()
        {

            // AsEnumerable loads every doctor into memory, then keeps the last match for the
            // current user in the order the query returned them.
            var doctor= _db.Doctors.AsEnumerable().LastOrDefault(r =>r.DoctorUserId == _userId);
            if(doctor!=null)
            {
                // Keeps only shifts whose attendance date is now or earlier, i.e. today's and past
                // shifts.
                var _shiftlist = _db.sp_GetDoctorShiftList(doctor.ID).AsEnumerable().Where(r =>r.AttendanceDate<=DateTime.Now)
                    .Select(r => new
                    {
                        _doctorshiftid = r.DoctorShiftID,
                        AttendanceDateOrder = r.AttendanceDate,
                        _attendancewtatus = r.AttendanceDate.Value.ToString("ddd d MMM", CultureInfo.CreateSpecificCulture("en-US")),
                        _hospitalshiftname = r.HospitalShiftName,
                        _hospitalshiftprefix = r.HospitalShiftPrefix,
                        _hospitalshiftfrom = r.HospitalShiftTimeFrom,
                        _hospitalshiftto = r.HospitalShiftTimeTo,
                        _hospitalshiftrange = r.HospitalShiftRange,
                        _attendtime = r.DoctorAttendanceConfirmedDateTime,
                        _leavetime = r.DoctorLeavingConfirmedDateTime,
                        _attendancetime = r.DoctorAttendanceTime,
                        _leavingtime = r.DoctorLeavingTime,
                        _attendancerange = r.DoctorAttendanceRange,
                        _isdoctorattend = r.IsDoctorAttend,
                        _confirmationdatetime = r.ConfirmationDateTime,
                        _doctorshiftstate = r.DoctorShiftState,
                        _shiftconfirmationstate = r.ShiftConfirmationState,
                        _shiftconfirmationstatecolor = r.ShiftConfirmationStateColor,
                        _hospitalshiftdatetimefrom = r.HospitalShiftDateTimeFrom,
                        _hospitalshiftdatetimeto = r.HospitalShiftDateTimeTo,
                        _doctorattendancedatetimeallowed = r.DoctorAttendanceDateTimeAllowed,
                        _doctorleavingdatetimeallowed = r.DoctorLeavingDateTimeAllowed,
                        _doctorstartshiftallowed = r.DoctorStartShiftAllowed,
                        _doctorendshiftallowed = r.DoctorEndShiftAllowed,

                    }).ToList().OrderByDescending(x => x.AttendanceDateOrder);
                // Sorting happens after ToList on the raw date kept in AttendanceDateOrder,
                // because the formatted "ddd d MMM" text would not sort chronologically.
                return Ok(_shiftlist);
            }
            else
            {
                // With no doctor for the user, the body is an empty string rather than an empty
                // list.
                return Ok("");
            }
        }


        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("api/DoctorShift/GetDoctorScheduledShiftList")]
        public IHttpActionResult GetDoctorScheduledShiftList()
        {
            // If the user has no doctor record, the stored procedure is still called, with id 0.
            int _doctorid = 0;
            var doctor = _db.Doctors.AsEnumerable().LastOrDefault(r => r.DoctorUserId == _userId);
            if (doctor != null) { _doctorid = doctor.ID; }
            
            // Keeps shifts that start now or later, ordered by start time ascending.
            var _shiftlist = _db.sp_GetDoctorShiftList(_doctorid).AsEnumerable().Where(r => r.HospitalShiftDateTimeFrom >= DateTime.Now)
                .Select(r => new
                {
                    _doctorshiftid = r.DoctorShiftID,
                    AttendanceDate = r.AttendanceDate.Value.ToString("ddd d MMM", CultureInfo.CreateSpecificCulture("en-US")),
                    _hospitalshiftname = r.HospitalShiftName,
                    _hospitalshiftprefix = r.HospitalShiftPrefix,
                    _hospitalfrom = r.HospitalShiftTimeFromFormat,
                    _hospitalto = r.HospitalShiftTimeToFormat,
                    _hospitalshiftrange = r.HospitalShiftRange,
                    _attendtime = r.DoctorAttendanceConfirmedDateTime,
                    _leavetime = r.DoctorLeavingConfirmedDateTime,
                    _attendancetime = r.DoctorAttendanceTime,
                    _leavingtime = r.DoctorLeavingTime,
                    _attendancerange = r.DoctorAttendanceRange,
                    _isdoctorattend = r.IsDoctorAttend,
                    _confirmationdatetime = r.ConfirmationDateTime,
                    _doctorshiftstate = r.DoctorShiftState,
                    _shiftconfirmationstate = r.ShiftConfirmationState,
                    _hospitalshiftfrom = r.HospitalShiftDateTimeFrom,
                    _hospitalshiftto = r.HospitalShiftDateTimeTo,
                    _attendancedatetimeallowed = r.DoctorAttendanceDateTimeAllowed,
                    _leavedatetimeallowed = r.DoctorLeavingDateTimeAllowed,
                    _startshiftallowed = (r.DoctorAttendanceDateTimeAllowed <= DateTime.Now) && r.DoctorLeavingDateTimeAllowed >= DateTime.Now && r.DoctorAttendanceTime == null ? true : false,
                    _endshiftallowed = (r.DoctorAttendanceDateTimeAllowed <= DateTime.Now) && r.DoctorLeavingDateTimeAllowed >= DateTime.Now && r.DoctorAttendanceTime != null ? true : false,

                }).ToList().OrderBy(x => x._hospitalshiftfrom);
                // Sorting is done in memory on the raw start date-time, not on the formatted text.
                return Ok(_shiftlist);
           }




    }
}
