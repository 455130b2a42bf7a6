/*
 * Web API actions for three areas: oxygen tank readings, hospital shift definitions, and doctor
 * shift views, all sharing the class's _db context and _userId. Posting a reading derives a
 * per-minute consumption rate from the tank's previous undeleted reading, saves the new row, and
 * only then fires notifications and logs the activity, because those need the saved ID. Hospital
 * shift actions limit every query to the logged-in user's hospital when that user has one; users
 * without a hospital see all hospitals. Deletes are soft: they set IsDeleted with the deleting
 * user and time, and reads filter those rows out. Write actions report their outcome as "ok",
 * "Error" or exception text inside a 200 response.
 */
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Mvc;
using Microsoft.AspNet.Identity;
using Re3ayaApp.Models;
using System;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Re3ayaApp.Classes;

namespace Re3ayaApp.Controllers
{
    public partial class DefaultController : ApiController
    {
        #region HospitalOxygenTankRate
        //----------------------------------------------------------------------
        [HttpGet]
        [Route("api/OxygenTankRate/GetHospitalOxygenTankRateListByTankID/{id}")]
        public HttpResponseMessage GetHospitalOxygenTankRateListByTankID(DataSourceLoadOptions loadOptions, int id)
        {
            // The filter runs in the database, and AsEnumerable moves the projection into memory
            // so Math.Round, the date format and string Replace run in .NET. Dates use a 12-hour
            // clock with AM/PM, and a leading "~" is removed so "~/x" becomes "/x". The list is
            // sorted newest ID first after ToList.
            var _gridList = _db.HospitalOxygenTankRates.
                        Where(x => x.HospitalOxygenTankID == id && x.IsDeleted == false).AsEnumerable().
                        Select(x => new
                        {
                            ID = x.ID,
                            OxygenRatio = Math.Round(x.OxygenRatio, 4),
                            OxygenReadingValue = x.OxygenReadingValue,
                            OxygenTankTitle = x.HospitalOxygenTank.OxygenTankTitle,
                            InsertionDate = x.InsertionDate.ToString("dd-MM-yyyy hh:mm tt"),
                            File = string.IsNullOrEmpty(x.OxygenFileUrl) == true ? "" : x.OxygenFileUrl.Replace("~", ""),
                        }).ToList().OrderByDescending(x => x.ID);

            // DataSourceLoader applies the grid's paging, sorting and filtering from loadOptions
            // to the sorted in-memory list.
            return Request.CreateResponse(DataSourceLoader.Load(_gridList, loadOptions));
        }
        //----------------------------------------------------------------------
        [HttpGet]
        [Route("api/OxygenTankRate/GetOxygenTankLastRateByTankID/{id}")]
        public IHttpActionResult GetOxygenTankLastRateByTankID(int id)
        {
            // The ascending ID order followed by LastOrDefault selects the undeleted reading with
            // the highest ID as the latest one. All of the tank's readings are read into memory
            // first. If the tank has none, the response body is null.
            var _lastRate = _db.HospitalOxygenTankRates.Where(r => r.IsDeleted == false && r.HospitalOxygenTankID == id).OrderBy(r => r.ID).
                                   AsEnumerable().
                                   Select(r => new
                                   {
                                       ID = r.ID,
                                       HospitalOxygenTankID = r.HospitalOxygenTankID,
                                       OxygenReadingValue = r.OxygenReadingValue,
                                       OxygenFileUrl = r.OxygenFileUrl,
                                       OxygenRatio = r.OxygenRatio,
                                   }).LastOrDefault();

            return Ok(_lastRate);
        }
        //----------------------------------------------------------------------
        [HttpPost]
        [Route("api/OxygenTankRate/Delete")]
        public IHttpActionResult DeleteHospitalOxygenTankRate(HospitalOxygenTankRateCustom data)
        {
            try
            {
                // Find looks the row up by primary key and checks entities the context already
                // tracks before it queries.
                var _rate = _db.HospitalOxygenTankRates.Find(data.ID);

                // This is a soft delete: the row stays in the table and is only hidden from the
                // reading queries by the IsDeleted filter.
                _rate.IsDeleted = true;
                _rate.DeletionUserId = _userId;
                _rate.DeletionDate = DateTime.Now;

                // SaveChanges returns the number of rows written, so a positive count means the
                // flag was stored.
                return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
            }
            catch (Exception ex)
            {
                // Errors still come back as HTTP 200 with the message text. The null-conditional
                // operator leaves the inner part empty when there is no inner exception.
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }
        //----------------------------------------------------------------------
        [HttpPost]
        [Route("api/OxygenTankRate/Post")]
        public IHttpActionResult PostHospitalOxygenTankRate(HospitalOxygenTankRateCustom data)
        {
            try
            {
                /*------OxygenRatio-–------*/
                double _OxygenRatio = 1; /*(oxygen minute)*/
                // The current time is taken once and used as the end of the interval since the
                // previous reading.
                DateTime enddate = DateTime.Now;
                // The whole table is ordered by ID and read into memory, and then the filter picks
                // the highest-ID undeleted reading for this tank.
                var _lastRate = _db.HospitalOxygenTankRates.OrderBy(r => r.ID).AsEnumerable().LastOrDefault(r => r.HospitalOxygenTankID == data.HospitalOxygenTankID
                                                                                         && r.IsDeleted == false);
                // For a tank's first reading there is nothing to compare, so the rate stays at the
                // default of 1.
                if (_lastRate != null)
                {
                    // A reading equal to or higher than the previous one shows no consumption, so
                    // the previous rate is carried forward.
                    if (data.OxygenReadingValue >= _lastRate.OxygenReadingValue)
                    {//tank refilled --OxygenRatio = Saved Ratio from the last Entry 
                        _OxygenRatio = _lastRate.OxygenRatio;
                    }
                    else
                    {//--OxygenRatio=(مقدار الاوكسجين السابق – مقدار الأوكسجين الجديد)/(دقائق)
                        // The rate is the amount used divided by the minutes elapsed. For example,
                        // a previous reading of 500 taken 100 minutes ago and a new reading of 300
                        // give (500 - 300) / 100 = 2 per minute.
                        _OxygenRatio = (_lastRate.OxygenReadingValue - data.OxygenReadingValue) / (enddate - _lastRate.InsertionDate).TotalMinutes;
                    }
                    //OxygenRatio(oxygen per minute) must not be less than 1
                    if (_OxygenRatio < 1)
                    {
                        // Both computed and carried-forward rates are raised to a floor of 1. For
                        // example, a drop of 30 over 60 minutes gives 0.5, which is stored as 1.
                        _OxygenRatio = 1;
                    }
                }
                // InsertionDate reads DateTime.Now again, so it can be slightly later than the
                // enddate used for the rate.
                var _HospitalOxygenTankRate = new HospitalOxygenTankRate();
                _HospitalOxygenTankRate.HospitalOxygenTankID = data.HospitalOxygenTankID;
                _HospitalOxygenTankRate.OxygenReadingValue = data.OxygenReadingValue;
                _HospitalOxygenTankRate.OxygenFileUrl = data.OxygenFileUrl;
                _HospitalOxygenTankRate.OxygenRatio = _OxygenRatio;
                _HospitalOxygenTankRate.IsDeleted = false;
                _HospitalOxygenTankRate.InsertionDate = DateTime.Now;
                _HospitalOxygenTankRate.UserId = _userId;

                _db.HospitalOxygenTankRates.Add(_HospitalOxygenTankRate);

                // SaveChanges fills in the database-generated ID of the new row, and the
                // notifications and activity log below need that ID.
                int _result = _db.SaveChanges();

                if (_result > 0)
                {
                    /*--------Notification--------*/
                    var _NotificationManager = new NotificationManager();
                    // The general reading notification is fired only after a successful save, so
                    // it always refers to a stored row.
                    _NotificationManager.AssignOxygenTankRateFireNotification(_HospitalOxygenTankRate.HospitalOxygenTankID, _HospitalOxygenTankRate.ID);

                    /*------DoctorActivity--------*/
                    // User activity reporting
                    PostDoctorActivity(new AspNetUserLogCustom { ParameterID = _HospitalOxygenTankRate.ID, ActivityTypeEnum = ActivityTypeEnum.AssignOxygenTankRate });
                    /*---------------TankCritical Volume------------*/
                    var _oxygenTank = _db.HospitalOxygenTanks.SingleOrDefault(x => x.ID == _HospitalOxygenTankRate.HospitalOxygenTankID);
                    /* OxygenReadingValue <= OxygenMinCapacity */
                    if (_oxygenTank != null && (_HospitalOxygenTankRate.OxygenReadingValue <= _oxygenTank.OxygenMinCapacity))
                    {
                        // An extra critical-volume notification is fired when the reading is at or
                        // below the tank's minimum capacity. For example, a minimum of 100 and a
                        // reading of 100 trigger it.
                        _NotificationManager.OxygenTankCriticalVolumeFireNotification(_HospitalOxygenTankRate.HospitalOxygenTankID, _HospitalOxygenTankRate.ID);
                    }
                    /*---------------TankCritical Volume-------------*/

                    return Ok("ok");
                }
                else
                {
                    // Zero rows written is reported as "Error" rather than as an HTTP error
                    // status.
                    return Ok("Error");
                }
            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }
        //---------------------------------------------------------------
        #endregion

        #region HospitalShift
        //---------------------------------------------------------------
        [HttpGet]
        [Route("api/HospitalShift/GetHospitalShiftAll")]
        public HttpResponseMessage GetHospitalShiftAll(DataSourceLoadOptions loadOptions)
        {
            // First throws when no user matches _userId. A null HospitalId removes the hospital
            // condition, so that user sees shifts from all hospitals.
            var optLogedHospitalId = this._db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
            // The query stays an IQueryable, so DataSourceLoader can turn the grid's paging and
            // filters into SQL together with the hospital condition.
            var _HospitalShiftList = this._db.HospitalShifts.
                                            Where(r => r.IsDeleted == false
                                                  && (!optLogedHospitalId.HasValue ? true : r.HospitalID == optLogedHospitalId.Value)).
                                            Select(r => new
                                            {
                                                ID = r.ID,
                                                Name = r.Name,
                                                Prefix = r.Prefix,
                                                TimeFrom = r.TimeFrom,
                                                TimeTo = r.TimeTo,
                                                HospitalName = r.Hospital.HospitalName
                                            });
            // The hospital name comes through the Hospital navigation property inside the same
            // query.
            return Request.CreateResponse(DataSourceLoader.Load(_HospitalShiftList, loadOptions));
        }
        //---------------------------------------------------------------
        [HttpGet]
        [Route("api/HospitalShift/GetByID/{id}")]
        public IHttpActionResult GetHospitalShiftByID(int id)
        {
            // The same hospital scoping applies here, so a shift that belongs to another hospital
            // or is deleted returns a null body.
            var optLogedHospitalId = this._db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
            // The ID match is applied after the scoped projection, so it only finds shifts this
            // user is allowed to see.
            var _HospitalShift = this._db.HospitalShifts.
                                          Where(r => r.IsDeleted == false
                                                && (!optLogedHospitalId.HasValue ? true : r.HospitalID == optLogedHospitalId.Value)).
                                          Select(r => new
                                          {
                                              ID = r.ID,
                                              Name = r.Name,
                                              Prefix = r.Prefix,
                                              TimeFrom = r.TimeFrom,
                                              TimeTo = r.TimeTo,
                                              HospitalID = r.HospitalID,
                                          }).FirstOrDefault(r => r.ID == id);
            return Ok(_HospitalShift);
        }
        //---------------------------------------------------------------
        [HttpPost]
        [Route("api/HospitalShift/Delete")]
        public IHttpActionResult DeleteHospitalShift(HospitalShiftCustom data)
        {
            try
            {
                var optLogedHospitalId = this._db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
                var _HospitalShift = _db.HospitalShifts.FirstOrDefault(r => r.ID == data.ID && r.IsDeleted == false
                                                             && (!optLogedHospitalId.HasValue ? true : r.HospitalID == optLogedHospitalId.Value));
                // A shift that is missing, already deleted or outside the user's hospital returns
                // 404 instead of an error string.
                if (_HospitalShift == null) return NotFound();

                _HospitalShift.IsDeleted = true;
                _HospitalShift.DeletionUserId = _userId;
                _HospitalShift.DeletionDate = DateTime.Now;

                return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }
        //----------------------------------------------------------------------
        [HttpPost]
        [Route("api/HospitalShift/Post")]
        public IHttpActionResult PostHospitalShift(HospitalShiftCustom data)
        {
            try
            {
                var optLogedHospitalId = this._db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
                // A user tied to a hospital always writes to that hospital, whatever the client
                // sent. Users without a hospital keep the HospitalID from the request.
                data.HospitalID = optLogedHospitalId ?? data.HospitalID;
                //UpdateMode
                if (data.ID > 0)
                {
                    // Update mode only edits a shift that is undeleted and visible under the same
                    // hospital scoping. Otherwise it returns 404.
                    var _HospitalShift = _db.HospitalShifts.FirstOrDefault(r => r.ID == data.ID && r.IsDeleted == false
                                                                          && (!optLogedHospitalId.HasValue ? true : r.HospitalID == optLogedHospitalId.Value));

                    if (_HospitalShift != null)
                    {
                        _HospitalShift.Name = data.Name;
                        _HospitalShift.Prefix = data.Prefix;
                        // Only the time of day is kept, and the date part is dropped. A null value
                        // converts to DateTime.MinValue and becomes midnight, while an unparsable
                        // value throws and comes back as exception text.
                        _HospitalShift.TimeFrom = Convert.ToDateTime(data.TimeFrom).TimeOfDay;
                        _HospitalShift.TimeTo = Convert.ToDateTime(data.TimeTo).TimeOfDay;
                        _HospitalShift.HospitalID = data.HospitalID;
                    }
                    else return NotFound();
                }
                //CreateMode
                else
                {
                    // The duplicate check compares trimmed name and prefix within the target
                    // hospital. It has no IsDeleted condition, so soft-deleted shifts also count.
                    // A null Name or Prefix throws here.
                    if (_db.HospitalShifts.Any(r => r.Name == data.Name.Trim()
                                                    && r.Prefix == data.Prefix.Trim()
                                                    && r.HospitalID == data.HospitalID)
                    )
                    {
                        // A duplicate is reported as HTTP 200 with an Arabic already-exists
                        // message instead of "ok", so callers must compare the text.
                        return Ok("موجود من قبل");
                    }

                    var _HospitalShift = new HospitalShift();

                    _HospitalShift.HospitalID = data.HospitalID;
                    _HospitalShift.Name = data.Name;
                    _HospitalShift.Prefix = data.Prefix;
                    _HospitalShift.TimeFrom = Convert.ToDateTime(data.TimeFrom).TimeOfDay;
                    _HospitalShift.TimeTo = Convert.ToDateTime(data.TimeTo).TimeOfDay;

                    _HospitalShift.IsDeleted = false;
                    _HospitalShift.InsertionDate = DateTime.Now;
                    _HospitalShift.UserId = _userId;

                    _db.HospitalShifts.Add(_HospitalShift);
                }

                // One SaveChanges call stores either the update or the new row, and the
                // written-row count decides between "ok" and "Error".
                return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }

        #endregion

        #region DoctorShift

        /// <summary>
        /// The date comes in as a route string and is parsed with Convert.ToDateTime under the
        /// server's current culture. An unparsable value throws, because there is no try block
        /// here.
        /// </summary>
        [HttpGet]
        [Route("api/DoctorShift/GetAllHospitalDoctor/{hospitalid}/{currentdate}")]
        public IHttpActionResult GetAllHospitalDoctor(int hospitalid, string currentdate)
        {
            DateTime datetime = Convert.ToDateTime(currentdate);

            // The stored procedure works out each doctor's shift state and permissions for the
            // given hospital and date. The rows are copied field for field, and an empty image URL
            // is replaced with the default avatar path.
            var _DoctorList = _db.sp_GetHospitalDoctorWithShiftList(hospitalid, datetime).AsEnumerable().
                                  Select(r => new
                                  {
                                      DoctorId = r.DoctorId,
                                      DoctorShiftID = r.DoctorShiftID,
                                      DoctorJobTitle = r.DoctorJobTitle,
                                      DoctorFullName = r.DoctorFullName,
                                      DoctorImageUrl = string.IsNullOrEmpty(r.DoctorImageUrl) == true ? "/assets-custom/images/img/Avatar-512.png" : r.DoctorImageUrl.Replace("~", ""),
                                      AttendanceDate = r.AttendanceDate,
                                      HospitalShiftName = r.HospitalShiftName,
                                      HospitalShiftPrefix = r.HospitalShiftPrefix,
                                      IsDoctorAttend = r.IsDoctorAttend,
                                      AddShiftAllowed = r.AddShiftAllowed,
                                      RemoveShiftAllowed = r.RemoveShiftAllowed,
                                      IsShiftStarted = r.IsShiftStarted,
                                      ShiftConfirmationAllowed = r.ShiftConfirmationAllowed,
                                      StartedShiftCount = r.StartedShiftCount,
                                      StartedShiftAttendace = r.StartedShiftAttendace,
                                      UpcomingShiftCount = r.UpcomingShiftCount,
                                      HospitalShiftRange = r.HospitalShiftRange,
                                      DoctorAttendanceRange = r.DoctorAttendanceRange,
                                      DoctorShiftState = r.DoctorShiftState,
                                      ShiftConfirmationState = r.ShiftConfirmationState,
                                  }).ToList();

            return Ok(_DoctorList);
        }

        //----------------------------------------------------------------------------------------------------------------------
        /*For Confirm Page*/
        [HttpGet]
        [Route("api/DoctorShift/GetDoctorData/{id}")]
        public IHttpActionResult GetDoctorData(int id)
        {
            // At most one doctor matches the ID, so LastOrDefault returns that doctor or a null
            // body. The projection runs in memory so the avatar fallback and Replace work on
            // strings.
            var _doctor = _db.Doctors.Where(r => r.ID == id).AsEnumerable().
                                   Select(r => new
                                   {
                                       ID = r.ID,
                                       JobTitle = r.AspNetUser.JobTitle,
                                       UserFullName = r.AspNetUser.UserFullName,
                                       ImageProfileUrl = string.IsNullOrEmpty(r.AspNetUser.ImageProfileUrl) == true ? "/assets-custom/images/img/Avatar-512.png" : r.AspNetUser.ImageProfileUrl.Replace("~", ""),
                                   }).LastOrDefault();

            return Ok(_doctor);
        }
        //----------------------------------------------------------------------------------------------------------------------
        /*For Confirm Page*/
        [HttpGet]
        [Route("api/DoctorShift/GetDoctorShiftData/{id}")]//Id is DoctorShistId
        public IHttpActionResult GetDoctorShiftData(int id)
        {
            // new DateTime(TimeSpan.Ticks) puts a time of day on the first calendar day so
            // ToShortTimeString can format it. The attendance fields are chosen as follows. From
            // is the attendance time if there is one, otherwise the shift start, or empty when
            // only a leaving time exists. To is the leaving time when both times exist, empty when
            // only attendance exists, and otherwise the shift end. For example, on an 08:00 to
            // 16:00 shift with attendance at 08:15 and no leaving time, From is 8:15 AM and To is
            // empty. IsDoctorAttend is sent as the string "True" or "False".
            var _doctorShift = _db.DoctorShifts.Where(r => r.ID == id).AsEnumerable().
                                        Select(r => new
                                        {
                                            DoctorShiftID = r.ID,
                                            DoctorID = r.DoctorID,
                                            //------- Doctor Data ---------
                                            DoctorJobTitle = r.Doctor.AspNetUser.JobTitle,
                                            DoctorFullName = r.Doctor.AspNetUser.UserFullName,
                                            DoctorImageUrl = string.IsNullOrEmpty(r.Doctor.AspNetUser.ImageProfileUrl) == true ? "/assets-custom/images/img/Avatar-512.png" : r.Doctor.AspNetUser.ImageProfileUrl.Replace("~", ""),
                                            //------- Hospital Shift Data ---------
                                            HospitalShiftName = r.HospitalShift.Name,
                                            HospitalShiftPrefix = r.HospitalShift.Prefix,
                                            HospitalShiftTimeFrom = new DateTime(r.HospitalShift.TimeFrom.Ticks).ToShortTimeString(),
                                            HospitalShiftTimeTo = new DateTime(r.HospitalShift.TimeTo.Ticks).ToShortTimeString(),
                                            //------- Doctor Shift Data ---------
                                            DoctorAttendanceFrom = r.AttendanceTime.HasValue == false ? (r.LeavingTime.HasValue == false ? new DateTime(r.HospitalShift.TimeFrom.Ticks).ToShortTimeString() : "") : r.AttendanceTime.Value.ToShortTimeString(),
                                            DoctorAttendanceTo = (r.AttendanceTime.HasValue == false || r.LeavingTime.HasValue == false) ? (r.AttendanceTime.HasValue == true ? "" : new DateTime(r.HospitalShift.TimeTo.Ticks).ToShortTimeString()) : r.LeavingTime.Value.ToShortTimeString(),
                                            IsDoctorAttend = r.AttendanceTime.HasValue == true ? "True" : "False",
                                        }).LastOrDefault();

            // When no doctor shift has this ID, the response body is null.
            return Ok(_doctorShift);
        }

        #endregion
    }
}
