/*
 * Serves Web API endpoints for hospital rooms, equipment states, hospital beds with their state
 * history, and relative types, all through the data context _db. Most room and bed actions first
 * read the calling user's HospitalId. When it is set, they limit reads and writes to that
 * hospital; a null HospitalId applies no hospital filter. Beds and relative types are soft-deleted
 * through IsDeleted, DeletionDate and DeletionUserId. Bed state changes are appended as new
 * HospitalBedState rows, and the row with the highest ID counts as current. Write actions report
 * their outcome as text in a 200 response, even when an exception is thrown.
 */
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Mvc;
using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Re3ayaApp.Models;
using Re3ayaApp.Classes;

namespace Re3ayaApp.Controllers
{
    public partial class DefaultController : ApiController


    {
        [HttpGet]
        [Route("api/HospitalBed/GetHospitalRooms")]
        public IHttpActionResult GetHospitalRooms(string term = "")
        {
            try
            {
                // First throws if the user row is missing; the catch below turns that into a 500
                // response.
                int? HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
                // When HospitalId is null the ternary yields true, so rooms from every hospital
                // match.
                var query = _db.HospitalRooms.Where(r => !r.IsDeleted && (HospitalId != null ? r.HospitalID == HospitalId : true)).AsQueryable();

                if (!string.IsNullOrEmpty(term))
                {
                    // The column is trimmed and lower-cased but the term is only lower-cased, so
                    // "ICU" matches " icu ward " while " ICU" with a leading space does not.
                    query = query.Where(a => a.RoomTitle.ToLower().Trim().Contains(term.ToLower()));
                }

                // Each display name joins hospital name, room number and room title, e.g. "Central
                // - 12 - ICU".
                return Ok(query.Select(a => new { ID = a.ID, Name = a.Hospital.HospitalName + " - " + a.RoomNo + " - " + a.RoomTitle }).ToList());
            }
            catch (Exception)
            {
                return InternalServerError();
            }
        }

        [HttpGet]
        [Route("api/HospitalBed/HospitalEquipmentStates")]
        public IHttpActionResult GetHospitalBedEquipmentStates(string term = "")
        {
            try
            {
                // Only non-deleted states flagged HospitalBedAllowed are offered for beds.
                var query = _db.HospitalEquipmentStates.Where(r => r.HospitalBedAllowed == true && !r.IsDeleted).AsQueryable();
               
                if (!string.IsNullOrEmpty(term))
                {
                    query = query.Where(a => a.Title.ToLower().Trim().Contains(term.ToLower()));
                }

                return Ok(query.Select(a => new { ID = a.ID, Name = a.Title }).ToList());
            }
            catch (Exception)
            {
                return InternalServerError();
            }
        }

        #region  HospitalBed
        [HttpGet]
        [Route("api/HospitalBed/GetAll")]
        public HttpResponseMessage GetAllHospitalBed(DataSourceLoadOptions loadOptions)
        {
            // This action has no try block, so a missing user row raises the exception straight to
            // the caller.
            int? HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
            // Title shows the bed's current state, taken as the HospitalBedState with the highest
            // ID.
            var beds = _db.HospitalBeds.Where(r => !r.IsDeleted && (HospitalId != null ? r.HospitalRoom.HospitalID == HospitalId : true)).Select(r => new
            {
                ID = r.ID,
                BedNo = r.BedNo,
                RoomTitle = r.HospitalRoom.RoomTitle,
                HospitalName = r.HospitalRoom.Hospital.HospitalName,
                HospitalCareTypeList = r.HospitalCareTypeList,
                Title = r.HospitalBedStates.OrderByDescending(x => x.ID).FirstOrDefault().HospitalEquipmentState.Title,
            }).AsQueryable();

            // DataSourceLoader applies the grid's filter, sort and paging options to the query
            // before it runs.
            return Request.CreateResponse(DataSourceLoader.Load(beds, loadOptions));
        }

        [HttpGet]
        [Route("api/HospitalBed/GetAllHospitalBedByID/{id}")]
        public IHttpActionResult GetAllHospitalBedByID(int id)
        {
            // Neither ID nor hospital scope is checked against the user here; an unknown or
            // deleted ID returns a null body with 200 instead of NotFound.
            var bed = _db.HospitalBeds.Where(r => r.ID == id && !r.IsDeleted).Select(r => new
            {
                ID = r.ID,
                BedNo = r.BedNo,
                HospitalRoomID = r.HospitalRoomID,
                HospitalCareTypeList = r.HospitalCareTypeList,
            }).FirstOrDefault();

            return Ok(bed);

        }

        [HttpPost]
        [Route("api/HospitalBed/Delete")]
        public IHttpActionResult DeleteHospitalBed(HospitalRoomCustom data)
        {
            try
            {
                int? HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
                // Only data.ID is read from the room-shaped payload; a bed in another hospital
                // gives the same NotFound as a missing one.
                HospitalBed _HospitalBed = _db.HospitalBeds.FirstOrDefault(r => r.ID == data.ID && !r.IsDeleted && (HospitalId != null ? r.HospitalRoom.HospitalID == HospitalId : true));
                if (_HospitalBed == null) return NotFound();

                _HospitalBed.IsDeleted = true;
                _HospitalBed.DeletionDate = DateTime.Now;
                _HospitalBed.DeletionUserId = _userId;
                // SaveChanges returns the number of rows written, so "ok" means the soft-delete
                // was stored.
                return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
            }
            catch (Exception e)
            {
                // Exceptions are reported as a 200 response that carries the message and the inner
                // message.
                return Ok(" -- Message --" + e.Message + " -- InnerException --" + e.InnerException?.Message);
            }
        }

        [HttpPost]
        [Route("api/HospitalBed/Post")]
        public IHttpActionResult PostHospitalBed(HospitalBedCustom data)
        {
            try
            {
                int? HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
                // The target room must exist and belong to the user's hospital, on both the update
                // path and the insert path.
                if (!_db.HospitalRooms.Any(r => r.ID == data.HospitalRoomID && (HospitalId != null ? r.HospitalID == HospitalId : true))) return NotFound();

                // A positive ID updates an existing bed; zero or a negative ID inserts a new one.
                if (data.ID > 0)

                {
                    var _HospitalBed = _db.HospitalBeds.FirstOrDefault(a => a.ID == data.ID && !a.IsDeleted && (HospitalId != null ? a.HospitalRoom.HospitalID == HospitalId : true));
                    if (_HospitalBed == null) return NotFound();
                    _HospitalBed.BedNo = data.BedNo;
                    _HospitalBed.HospitalRoomID = data.HospitalRoomID;
                    _HospitalBed.HospitalCareTypeList = data.HospitalCareTypeList;

                    // When the submitted values equal the stored ones, SaveChanges writes nothing
                    // and the Arabic no-change message is returned.
                    return Ok(_db.SaveChanges() > 0 ? "ok" : "لايوجد تعديل");
                }
                else

                {
                    var HospitalBed = new HospitalBed
                    {
                        HospitalCareTypeList = data.HospitalCareTypeList,
                        IsDeleted = false,
                        InsertionDate = DateTime.Now,
                        UserId = _userId,
                        BedNo = data.BedNo,
                        HospitalRoomID = data.HospitalRoomID,
                    };

                    // The initial state is attached through the navigation collection, so one
                    // SaveChanges inserts both rows and links the state to the new bed.
                    HospitalBed.HospitalBedStates.Add(new HospitalBedState
                    {
                        HospitalEquipmentStateID = data.HospitalEquipmentStateID,
                        IsDeleted = false,
                        InsertionDate = DateTime.Now,
                        UserId = _userId

                    });

                    _db.HospitalBeds.Add(HospitalBed);

                    return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
                }





            }
            catch (Exception e)
            {
                return Ok(" -- Message --" + e.Message + " -- InnerException --" + e.InnerException?.Message);
            }
        }

        [HttpPost]
        [Route("api/HospitalBed/ChangeState")]
        public IHttpActionResult ChangeStateHospitalBed(HospitalBedCustom data)
        {
            try
            {
                int? HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
                HospitalBed _HospitalBed = _db.HospitalBeds.FirstOrDefault(r => r.ID == data.ID && !r.IsDeleted && (HospitalId != null ? r.HospitalRoom.HospitalID == HospitalId : true));
                if (_HospitalBed == null) return NotFound();

                // The new state is appended rather than edited in place; having the highest ID, it
                // becomes the Title shown by GetAllHospitalBed.
                HospitalBedState _HospitalBedState = new HospitalBedState
                {
                    HospitalEquipmentStateID = data.HospitalEquipmentStateID,
                    IsDeleted = false,
                    InsertionDate = DateTime.Now,
                    UserId = _userId
                };
                _HospitalBed.HospitalBedStates.Add(_HospitalBedState);

                // Saving first means the new state row is stored before its ID is passed to the
                // notification.
                int savedRows = _db.SaveChanges();

                // States not allowed for hospital use raise a maintenance notification. If Find
                // returns null, the exception comes after the save, so the state is stored but the
                // caller gets the error text.
                if (!_db.HospitalEquipmentStates.Find(_HospitalBedState.HospitalEquipmentStateID).HospitalUsingAllowed)
                {
                    var _NotificationManager = new NotificationManager();
                    _NotificationManager.BedMaintenanceRequestFireNotification(_HospitalBedState.ID);
                }


                return Ok(savedRows > 0 ? "ok" : "Error");
            }
            catch (Exception e)
            {
                return Ok(" -- Message --" + e.Message + " -- InnerException --" + e.InnerException?.Message);
            }
        }

        [HttpPost]
        [Route("api/HospitalBed/PostHospitalBedState")]
        public IHttpActionResult PostHospitalBedState(RtcHospitalBedState data)
        {
            try
            {
                int? HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
                // The bed must exist, be non-deleted and belong to the user's hospital before a
                // state row is added.
                if (!_db.HospitalBeds.Any(r => r.ID == data.HospitalBedID && !r.IsDeleted && (HospitalId != null ? r.HospitalRoom.HospitalID == HospitalId : true))) return NotFound();
                // Zero and negative costs are stored as 0, e.g. -50 becomes 0.
                var _hospitalBedState = new HospitalBedState
                {
                    HospitalEquipmentStateID = data.HospitalEquipmentStateID,
                    HospitalBedID = data.HospitalBedID,
                    HospitalBedStateRemark = data.HospitalBedStateRemark,
                    HospitalEquipmentCost = data.HospitalEquipmentCost > 0 ? data.HospitalEquipmentCost : 0,
                    IsDeleted = false,
                    InsertionDate = DateTime.Now,
                    UserId = _userId
                };

                // The equipment state is loaded here for the notification check below. An unknown
                // ID gives null, and the dereference at that check throws after the row is saved.
                var _HospitalEquipmentState = _db.HospitalEquipmentStates.SingleOrDefault(s => s.ID == _hospitalBedState.HospitalEquipmentStateID);

                _db.HospitalBedStates.Add(_hospitalBedState);

                int savedRows = _db.SaveChanges();

                if (!_HospitalEquipmentState.HospitalUsingAllowed)
                {
                    var _NotificationManager = new NotificationManager();
                    _NotificationManager.BedMaintenanceRequestFireNotification(_hospitalBedState.ID);
                }

                return Ok(savedRows > 0 ? "ok" : "Error");
            }
            catch (Exception e)
            {
                return Ok(" -- Message --" + e.Message + " -- InnerException --" + e.InnerException?.Message);
            }
        }


        [HttpGet]
        [Route("api/HospitalBed/GetHospitalBedStateHistoryByID/{id}")]
        public IHttpActionResult GetHospitalBedStateHistoryByID(int id)
        {


            // Every state row for the bed is returned, deleted ones included, with no ordering and
            // no hospital check; ID holds the bed ID, not the state ID.
            var stateHistory = _db.HospitalBedStates.Where(a => a.HospitalBedID == id).Select(a => new
            {
                ID = a.HospitalBedID,
                Title = a.HospitalEquipmentState.Title,
                InsertionDate = a.InsertionDate,

            }).ToList();

            return Ok(stateHistory);
        }
        #endregion

        #region  RelativeType

        [HttpGet]
        [Route("api/RelativeType/GetAll")]
        public HttpResponseMessage GetAllRelativeType(DataSourceLoadOptions loadOptions)
        {
            // Relative types are not scoped by hospital; only soft-deleted rows are excluded.
            var relativeTypes = _db.RelativeTypes.Where(r => !r.IsDeleted).Select(r => new
            {
                ID = r.ID,
                Title = r.Title
            });

            return Request.CreateResponse(DataSourceLoader.Load(relativeTypes, loadOptions));
        }



      


        [HttpPost]
        [Route("api/RelativeType/Delete")]
        public IHttpActionResult DeleteRelativeType(RelativeTypeCustom data)
        {
            try
            {
                // Find returns null for an unknown ID, so the next line throws and the caught
                // message is returned. An already-deleted row is deleted again with a new date and
                // user.
                var relativeType = _db.RelativeTypes.Find(data.ID);

                relativeType.IsDeleted = true;
                relativeType.DeletionDate = DateTime.Now;
                relativeType.DeletionUserId = _userId;
                return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
            }
            catch (Exception e)
            {
                return Ok(" -- Message --" + e.Message + " -- InnerException --" + e.InnerException?.Message);
            }
        }

        [HttpPost]
        [Route("api/RelativeType/Post")]
        public IHttpActionResult PostRelativeType(RelativeTypeCustom data)
        {
            try
            {
                // Add returns the new entity, so Title is set the same way on both paths before
                // the single SaveChanges. Find returns null for an unknown positive ID, and the
                // Title assignment then throws.
                var relativeType = data.ID > 0 ? _db.RelativeTypes.Find(data.ID) : _db.RelativeTypes.Add(new RelativeType
                {
                    IsDeleted = false,
                    InsertionDate = DateTime.Now,
                    UserId = _userId
                });
                relativeType.Title = data.Title;

                // Saving an unchanged title writes no rows, so that case returns "Error".
                return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
            }
            catch (Exception e)
            {
                return Ok(" -- Message --" + e.Message + " -- InnerException --" + e.InnerException?.Message);
            }
        }

     

        #endregion
    }
}
