/*
 * Exposes Web API endpoints that manage equipment-state definitions and the state records logged
 * against hospital ventilators, working through the partial controller's shared `_db` context and
 * the caller's `_userId`. Equipment states are read, created or edited, and soft-deleted by
 * setting IsDeleted along with a deletion time and user. The lookup endpoints return ID/Name
 * pairs, narrowed by an optional search term. The ventilator endpoints read the caller's
 * HospitalId from AspNetUsers and, when it is set, restrict every query to that hospital's
 * ventilators; a null HospitalId applies no hospital filter. Most write endpoints report their
 * outcome as a string inside a 200 response rather than through HTTP status codes.
 */
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Mvc;
using Microsoft.AspNet.Identity;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Re3ayaApp.Classes;
using Re3ayaApp.Models;
using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http;

namespace Re3ayaApp.Controllers
{
    public partial class DefaultController : ApiController
    {
        /// <summary>
        /// Returns the equipment state with this ID, or a null body when no row matches;
        /// soft-deleted rows are not excluded here.
        /// </summary>
        [Route("api/HospitalEquipmentState/GetbyID/{id}")]
        [HttpGet]
        public IHttpActionResult GetHospitalEquipmentStateByID(int id)
        {
            // Projecting before FirstOrDefault limits the query to these six columns, and the ID
            // filter still runs in SQL because it uses the projected ID.
            var item = _db.HospitalEquipmentStates.Select(r => new { r.ID, r.Title, r.HospitalBedAllowed, r.HospitalVentilatorAllowed, r.HospitalUsingAllowed, r.HospitalCostAllowed })
                                                  .FirstOrDefault(r => r.ID == id);

            return Ok(item);
        }

        /// <summary>
        /// Marks the row as deleted instead of removing it. An unknown ID changes nothing, so
        /// SaveChanges returns 0 and the caller gets the non-"ok" message.
        /// </summary>
        [Route("api/HospitalEquipmentState/Delete/{id}")]
        [HttpGet]
        public IHttpActionResult DeleteHospitalEquipmentState(int id)
        {
            var item = _db.HospitalEquipmentStates.FirstOrDefault(r => r.ID == id);

            if (item != null)
            {
                item.IsDeleted = true;
                item.DeletionDate = DateTime.Now;
                item.DeletionUserId = _userId;
            }

            // SaveChanges returns the number of rows written. Because DeletionDate is reset to the
            // current time, deleting an already soft-deleted row still writes it and reports "ok".
            return Ok(_db.SaveChanges() > 0 ? "ok" : "لم يتم الحفظ");
        }

        /// <summary>
        /// Acts as an upsert: a positive ID edits an existing row, while zero or a negative ID
        /// creates a new row unless an equal trimmed title already exists.
        /// </summary>
        [Route("api/HospitalEquipmentState/Post")]
        [HttpPost]
        public IHttpActionResult PostHospitalEquipmentState(HospitalEquipmentStateCustom data)
        {
            try
            {
                // The edit path does not check whether the title is unique. An ID that matches no
                // row leads to nothing being saved and the "no change" message.
                if (data.ID > 0)
                {
                    var equipmentState = _db.HospitalEquipmentStates.FirstOrDefault(r => r.ID == data.ID);

                    if (equipmentState != null)
                    {
                        equipmentState.Title = data.Title;
                        equipmentState.HospitalBedAllowed = data.HospitalBedAllowed;
                        equipmentState.HospitalVentilatorAllowed = data.HospitalVentilatorAllowed;
                        equipmentState.HospitalUsingAllowed = data.HospitalUsingAllowed;
                        equipmentState.HospitalCostAllowed = data.HospitalCostAllowed;
                    }

                    // "ok" requires at least one column to actually differ, so resubmitting
                    // identical values returns the other message.
                    return Ok(_db.SaveChanges() > 0 ? "ok" : "لايوجد تعديل");
                }
                else
                {
                    // The duplicate check also covers soft-deleted rows, so a deleted title cannot
                    // be created again. A null Title throws at Trim and ends up in the catch
                    // below.
                    var isExist = _db.HospitalEquipmentStates.Any(r => r.Title == data.Title.Trim());

                    if (isExist == false)
                    {
                        var equipmentState = _db.HospitalEquipmentStates.FirstOrDefault(r => r.ID == data.ID);

                        if (equipmentState != null)
                        {
                            equipmentState.Title = data.Title;
                            equipmentState.HospitalBedAllowed = data.HospitalBedAllowed;
                            equipmentState.HospitalVentilatorAllowed = data.HospitalVentilatorAllowed;
                        }
                        else
                        {
                            // The new row takes all five submitted fields. No deletion or
                            // insertion audit fields are set here.
                            var hospitalEquipmentState = new HospitalEquipmentState
                                                         {
                                                             HospitalBedAllowed = data.HospitalBedAllowed,
                                                             HospitalVentilatorAllowed = data.HospitalVentilatorAllowed,
                                                             HospitalUsingAllowed = data.HospitalUsingAllowed,
                                                             HospitalCostAllowed = data.HospitalCostAllowed,
                                                             Title = data.Title
                                                         };

                            _db.HospitalEquipmentStates.Add(hospitalEquipmentState);
                        }
                    }
                    else
                    {
                        return Ok("موجود من قبل");
                    }

                    return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
                }
            }
            catch (Exception e)
            {
                // Exceptions are reported as a 200 response whose text carries the exception
                // message and, when present, the inner exception's message.
                return Ok($" -- Message --{e.Message} -- InnerException --{e.InnerException?.Message}");
            }
        }

        /// <summary>
        /// This POST variant of soft delete binds a HospitalRoomCustom but reads only its ID. An
        /// unknown ID produces the exception-message response rather than "Error".
        /// </summary>
        [Route("api/HospitalEquipmentState/DeleteHospitalEquipmentState")]
        [HttpPost]
        public IHttpActionResult DeleteHospitalEquipmentState(HospitalRoomCustom data)
        {
            try
            {
                var hospitalEquipmentState = _db.HospitalEquipmentStates.FirstOrDefault(a => a.ID == data.ID);

                hospitalEquipmentState.IsDeleted       = true;
                hospitalEquipmentState.DeletionDate    = DateTime.Now;
                hospitalEquipmentState.DeletionUserId = _userId;

                return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
            }
            catch (Exception e)
            {
                return Ok($" -- Message --{e.Message} -- InnerException --{e.InnerException?.Message}");
            }
        }

        /// <summary>
        /// Feeds a picker with non-deleted outing reasons. A null or empty term returns all of
        /// them; otherwise it matches case-insensitively on a substring, so the term "rep" matches
        /// a title "Repair".
        /// </summary>
        [Route("api/HospitalVentilatorState/OutingReasons")]
        [HttpGet]
        public IHttpActionResult GetOutingReasons(string term = "")
        {
            try
            {
                var result = _db.OutingReasons.Where(r => r.IsDeleted == false).AsQueryable();

                if (string.IsNullOrEmpty(term) == false)
                {
                    // Only the stored title is trimmed. The term is lower-cased but not trimmed,
                    // so any spaces in the term must match the title text.
                    result = result.Where(a => a.ReasonTitle.ToLower().Trim().Contains(term.ToLower())).AsQueryable();
                }

                var outingReasons = result.Select(a => new
                                                   {
                                                       a.ID, Name = a.ReasonTitle
                                                   })
                                      .ToList();

                return Ok(outingReasons);
            }
            catch (Exception)
            {
                // Any failure, including a bad query, returns a bare 500 with no detail.
                return InternalServerError();
            }
        }

        /// <summary>
        /// Lists non-deleted ventilators for a picker, limited to the caller's hospital when the
        /// user has one.
        /// </summary>
        [Route("api/HospitalVentilatorState/HospitalVentilators")]
        [HttpGet]
        public IHttpActionResult GetHospitalVentilators(string term = "")
        {
            try
            {
                // First throws when no user row matches `_userId`, and that exception ends in the
                // 500 below.
                var currentUser = _db.AspNetUsers.First(r => r.Id == _userId);
                int? HospitalId = currentUser.HospitalId;

                // The conditional uses the HospitalId value captured here, so users without a
                // hospital see ventilators from every hospital.
                var result = _db.HospitalVentilators.Where(r => r.IsDeleted == false && (HospitalId != null ? (r.HospitalID == HospitalId.Value) : true)).AsQueryable();

                if (string.IsNullOrEmpty(term) == false)
                {
                    // The search checks only the serial number, although the returned Name also
                    // includes VentilatorNo.
                    result = result.Where(a => a.VentilatorSerialNo.ToLower().Trim().Contains(term.ToLower()))
                                   .AsQueryable();
                }

                // Name joins the number and the serial with a dash, for example "V5" and "AB12"
                // give "V5-AB12".
                var ventilators = result.Select(a => new
                                                   {
                                                       a.ID,
                                                       Name = a.VentilatorNo + "-" + a.VentilatorSerialNo
                                                   })
                                      .ToList();

                return Ok(ventilators);
            }
            catch (Exception)
            {
                return InternalServerError();
            }
        }

        /// <summary>
        /// Offers only non-deleted equipment states flagged HospitalVentilatorAllowed, so states
        /// meant only for other equipment never appear in the ventilator form.
        /// </summary>
        [Route("api/HospitalVentilatorState/HospitalEquipmentStates")]
        [HttpGet]
        public IHttpActionResult GetHospitalEquipmentStates(string term = "")
        {
            try
            {
                var result = _db.HospitalEquipmentStates.Where(r => r.HospitalVentilatorAllowed == true && r.IsDeleted == false).AsQueryable();

                if (string.IsNullOrEmpty(term) == false)
                {
                    result = result.Where(a => a.Title.ToLower().Trim().Contains(term.ToLower())).AsQueryable();
                }

                var equipmentStates = result.Select(a => new
                                                   {
                                                       a.ID, Name = a.Title
                                                   })
                                      .ToList();

                return Ok(equipmentStates);
            }
            catch (Exception)
            {
                return InternalServerError();
            }
        }

        /// <summary>
        /// Serves grid data. The DevExtreme DataSourceLoader applies the client's paging, sorting
        /// and filtering from loadOptions to this IQueryable. There is no try/catch, so a missing
        /// user row produces an unhandled error.
        /// </summary>
        [HttpGet]
        [Route("api/HospitalVentilatorState/GetAll")]
        public HttpResponseMessage GetAllHospitalVentilatorState(DataSourceLoadOptions loadOptions)
        {
            var currentUser = _db.AspNetUsers.First(r => r.Id == _userId);
            int? HospitalId = currentUser.HospitalId;

            // Hospital scoping goes through the ventilator's HospitalID, because a state record
            // reaches its hospital only through its ventilator.
            var data = _db.HospitalVentilatorStates.Where(r => r.IsDeleted == false && (HospitalId != null ? (r.HospitalVentilator.HospitalID == HospitalId.Value) : true))
                          .Select(r => new
                                       {
                                           r.ID,
                                           r.HospitalVentilator.VentilatorNo,
                                           r.HospitalVentilator.VentilatorSerialNo,
                                           r.HospitalVentilatorStateRemark,
                                           r.HospitalVentilator.Hospital.HospitalName,
                                           State = r.HospitalEquipmentState.Title
                                       });

            return Request.CreateResponse(DataSourceLoader.Load(data, loadOptions));
        }

        /// <summary>
        /// Soft-deletes a ventilator state only when it belongs to the caller's hospital. A record
        /// from another hospital yields null, and the resulting exception is returned as the
        /// message text.
        /// </summary>
        [Route("api/HospitalVentilatorState/Delete")]
        [HttpPost]
        public IHttpActionResult DeleteHospitalVentilatorState(HospitalVentilatorCustom data)
        {
            try
            {
                var currentUser = _db.AspNetUsers.First(r => r.Id == _userId);
                int? HospitalId = currentUser.HospitalId;

                var item = _db.HospitalVentilatorStates.FirstOrDefault(r => r.ID == data.ID && (HospitalId != null ? (r.HospitalVentilator.HospitalID == HospitalId.Value) : true));

                item.IsDeleted       = true;
                item.DeletionDate    = DateTime.Now;
                item.DeletionUserId = _userId;

                return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
            }
            catch (Exception e)
            {
                return Ok($" -- Message --{e.Message} -- InnerException --{e.InnerException?.Message}");
            }
        }

        /// <summary>
        /// Records a new state for a ventilator. When the chosen state disallows hospital use, it
        /// then fires a maintenance-request notification for the saved record.
        /// </summary>
        [Route("api/HospitalVentilatorState/Post")]
        [HttpPost]
        public IHttpActionResult PostHospitalVentilatorState(HospitalVentilatorStateCustom data)
        {
            try
            {
                var currentUser = _db.AspNetUsers.First(r => r.Id == _userId);
                int? HospitalId = currentUser.HospitalId;

                // Checks that the ventilator is in the caller's hospital (any hospital when
                // HospitalId is null) before inserting, and answers "Error" otherwise.
                var ventilatorInHospital = _db.HospitalVentilators.Any(r => r.ID == data.HospitalVentilatorID && (HospitalId != null ? (r.HospitalID == HospitalId.Value) : true));

                if (ventilatorInHospital == false)
                {
                    return Ok("Error");
                }

                // A cost of zero or below is stored as 0, so -50 becomes 0 and 120 stays 120. The
                // insertion time and the user come from the server, not from the request.
                var hospitalVentilatorState = new HospitalVentilatorState
                                              {
                                                  HospitalEquipmentStateID = data.HospitalEquipmentStateID,
                                                  HospitalVentilatorID = data.HospitalVentilatorID,
                                                  HospitalVentilatorStateRemark = data.HospitalVentilatorRemarks,
                                                  HospitalEquipmentCost = data.HospitalEquipmentCost > 0 ? data.HospitalEquipmentCost : 0,
                                                  IsDeleted = false,
                                                  InsertionDate = DateTime.Now,
                                                  UserId = _userId
                                              };

                // The equipment state is read before the insert. SingleOrDefault throws if more
                // than one row shares this ID.
                var state = _db.HospitalEquipmentStates.SingleOrDefault(s => s.ID == hospitalVentilatorState.HospitalEquipmentStateID);

                _db.HospitalVentilatorStates.Add(hospitalVentilatorState);

                // Saving must happen before the notification call so that
                // hospitalVentilatorState.ID holds the saved record's ID when it is passed on.
                var result = _db.SaveChanges();

                // If the notification throws, the state row is already saved, yet the caller
                // receives the exception-message response.
                if (state.HospitalUsingAllowed == false)
                {
                    var notificationManager = new NotificationManager();

                    notificationManager.VentilatorMaintenanceRequestFireNotification(hospitalVentilatorState.ID);
                }

                // The result counts only the insert, because it was taken before the notification
                // ran.
                return Ok(result > 0 ? "ok" : "Error");
            }
            catch (Exception e)
            {
                return Ok($" -- Message --{e.Message} -- InnerException --{e.InnerException?.Message}");
            }
        }
    }
}
