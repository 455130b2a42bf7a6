/*
 * Serves Web API endpoints for two lookup tables, hospital care types and hospital rooms, plus
 * hospital pick-lists, all reading and writing through the shared _db context as the current
 * _userId. Reads skip soft-deleted rows. Deletes set IsDeleted with a deletion date and user
 * instead of removing rows. Room endpoints first load the caller's HospitalId from AspNetUsers:
 * when it is null no hospital filter applies, otherwise only that hospital's rooms are visible or
 * editable. Write endpoints answer 200 OK with a string: "ok", "Error" when SaveChanges reports
 * zero rows, a duplicate message, or exception text.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Re3ayaApp.Models;
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Mvc;
namespace Re3ayaApp.Controllers
{
    public partial class DefaultController : ApiController
    {

        #region HospitalCareType

        [HttpGet, Route("api/HospitalCareType/GetAll")]
        public HttpResponseMessage GetAllHospitalCareType(DataSourceLoadOptions loadOptions)
        {
           // Rows are materialized with ToList before DataSourceLoader applies the DevExtreme load
           // options, so filtering, sorting and paging from loadOptions run in memory over all
           // non-deleted care types.
           var details = _db.HospitalCareTypes.Where(r=> !r.IsDeleted).Select(r => new { r.ID, r.Title }).ToList();

            return Request.CreateResponse(DataSourceLoader.Load(details, loadOptions));
        }

        [HttpGet, Route("api/HospitalCareType/GetAll2")]
        public IHttpActionResult GetAllHospitalCareType2()
        {
            var data = (from o in _db.HospitalCareTypes.Where(a => !a.IsDeleted)
                        select new
                        {
                            id = o.ID,
                            name = o.Title,
                            isDeleted = true
                        }).ToList();
            // Sorting happens in memory after the query, newest ID first, e.g. IDs 2, 7, 5 come
            // back as 7, 5, 2.
            return Ok(data.OrderByDescending(x => x.id));
        }

        [HttpGet, Route("api/HospitalCareType/GetByID/{id}")]
        public IHttpActionResult GetAllHospitalCareTypeByID(int id)
        {
            // The lookup by ID does not check IsDeleted, so a soft-deleted care type still returns
            // its title; only an unknown ID or a null Title gives 404.
            var title = _db.HospitalCareTypes.FirstOrDefault(r => r.ID == id)?.Title;
            if (title == null) return NotFound();

            return Ok(title);
        }


        [HttpPost, Route("api/HospitalCareType/Post")]
        public IHttpActionResult PostHospitalCareType(HospitalCareTypeCustom data)
        {
            try
            {
                // The trimmed input title is matched against every row, including deleted ones and
                // the row being edited. A null Title throws here and the catch returns the
                // exception text.
                if (_db.HospitalCareTypes.Any(r => r.Title == data.Title.Trim()))
                {
                    return Ok("موجود من قبل");
                }
                else
                {
                    // An ID above zero edits an existing row; zero or a negative ID creates a new
                    // one.
                    if (data.ID > 0)
                    {
                        var item = _db.HospitalCareTypes.FirstOrDefault(r => r.ID == data.ID);
                        {
                            item.Title = data.Title;
                            // On edit, InsertionDate is reset to now and UserId to the editor, so
                            // both record the latest change.
                            item.InsertionDate = DateTime.Now;
                            item.UserId = _userId;
                        }
                    }
                    else
                    {
                        Models.HospitalCareType item = new Models.HospitalCareType()
                        {
                            Title = data.Title,
                            InsertionDate = DateTime.Now,
                            UserId = _userId,
                        };
                        _db.HospitalCareTypes.Add(item);
                    }
                    // SaveChanges returns the number of affected rows; zero gives "Error".
                    return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
                }

            }

            catch (Exception ex)
            {
                // Failures still return 200 OK with the exception and inner exception messages in
                // the body, so clients must inspect the text rather than the status code.
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);

            }

        }


        [HttpPost, Route("api/HospitalCareType/Delete")]
        public IHttpActionResult DeleteHospitalCareType(HospitalRoomCustom data)
        {
            try
            {
                // Only data.ID is read from the room payload type. Find looks the key up in the
                // context first and then the database, and it returns already-deleted rows as
                // well.
                var item = _db.HospitalCareTypes.Find(data.ID);
                if (item == null) return NotFound();
                // Reading PatientVisitCares loads the care type's visits through the navigation
                // property. The soft delete goes ahead only when none of them is non-deleted;
                // otherwise a message is returned and nothing is saved.
                if (!item.PatientVisitCares.Any(r=> !r.IsDeleted))
                {
                    item.IsDeleted = true;
                    item.DeletionDate = DateTime.Now;
                    item.DeletionUserId = _userId;
                }
                else
                {
                    return Ok("خطا يوجد مرضي ف هذه الرعاية.");
                }

                return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
            }

            catch (Exception e)
            {
                return Ok(" -- Message --" + e.Message + " -- InnerException --" + e.InnerException?.Message);

            }


        }
        #endregion HospitalCareType

        #region HospitalRoom



        [HttpGet, Route("api/HospitalRoom/GetHospitals")]
        public IHttpActionResult GetHospitals(string term = "")
        {
            try
            {
                var data = _db.Hospitals.Where(r=> !r.IsDeleted).AsQueryable();
                if (!string.IsNullOrEmpty(term))
                {
                    // The hospital name is lower-cased and trimmed, but the term is only
                    // lower-cased. For example, "cen" matches " Central ", while " cen" with a
                    // leading space does not.
                    data = data.Where(a => a.HospitalName.ToLower().Trim().Contains(term.ToLower())).AsQueryable();
                }

                return Ok(data.Select(a => new { ID = a.ID, Name = a.HospitalName }).ToList());

            }
            catch (Exception)
            {

                return InternalServerError();
            }

           
        }

        /// <summary>
        /// Gives the same projection as the term-based overload without any filter; the separate
        /// route keeps the two overloads apart.
        /// </summary>
        [HttpGet, Route("api/HospitalRoom/GetHospitalEdit")]
        public IHttpActionResult GetHospitals()
        {
            try
            {
                var data = _db.Hospitals.Where(r=> !r.IsDeleted).Select(a => new { ID = a.ID, Name = a.HospitalName }).ToList();

                return Ok(data);

            }
            catch (Exception)
            {

                return InternalServerError();
            }

      
        }

        [HttpGet, Route("api/HospitalRoom/GetHospitalCareType")]
        public IHttpActionResult GetHospitalCareType(string term = "")
        {
            try
            {
                var data = _db.HospitalCareTypes.Where(a => !a.IsDeleted);
                if (!string.IsNullOrEmpty(term))
                {
                    // Uses the same case-insensitive contains rule as the hospital search, applied
                    // to Title.
                    data = data.Where(a => a.Title.ToLower().Trim().Contains(term.ToLower())).AsQueryable();
                }
                return Ok(data.Select(a => new { ID = a.ID, Name = a.Title }).ToList());
            }
            catch (Exception)
            {

                return InternalServerError();
            }


        }


        [HttpGet, Route("api/HospitalRoom/GetAll")]
        public HttpResponseMessage GetAllHospitalRoom(DataSourceLoadOptions loadOptions)
        {
            // First throws when the current user row is missing, and this action has no catch. A
            // null HospitalId makes the conditional true, so rooms of every hospital are listed.
            var HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
            // The query stays an IQueryable, so DataSourceLoader can apply loadOptions in the
            // database. HospitalBeds counts only the non-deleted beds of each room.
            var details = _db.HospitalRooms.Where(r => !r.IsDeleted && (HospitalId != null ? r.HospitalID == HospitalId : true)).Select(r => new
            {
                r.ID,
                r.RoomNo,
                r.RoomTitle,
                HospitalName = r.Hospital.HospitalName,
                HospitalBeds = r.HospitalBeds.Count(x => !x.IsDeleted),
            });

            return Request.CreateResponse(DataSourceLoader.Load(details, loadOptions));
        }

        [HttpGet, Route("api/HospitalRoom/GetByID/{id}")]
        public IHttpActionResult GetAllHospitalRoomByID(int id)
        {
            var HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;

            // Returns 200 with a null body, not 404, when the room is unknown, deleted or belongs
            // to another hospital.
            var hospitalRoom = _db.HospitalRooms.Where(r => !r.IsDeleted && (HospitalId != null ? r.HospitalID == HospitalId : true))
                .Select(r => new
                {
                    r.ID,
                    r.RoomNo,
                    r.RoomTitle,
                    HospitalName = r.Hospital.HospitalName,
                    r.HospitalCareTypeID
                }).FirstOrDefault(r => r.ID == id);

            return Ok(hospitalRoom);
        }


        [HttpPost, Route("api/HospitalRoom/Delete")]
        public IHttpActionResult DeleteHospitalRoom(HospitalRoomCustom data)
        {
            try
            {
                var HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
                // The hospital condition keeps a user tied to a hospital from deleting another
                // hospital's room; such a room gives 404.
                var item = _db.HospitalRooms.FirstOrDefault(r => r.ID == data.ID && (HospitalId != null ? r.HospitalID == HospitalId : true));
                if (item == null) return NotFound();

                item.IsDeleted = true;
                item.DeletionDate = DateTime.Now;
                item.DeletionUserId = _userId;

                return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
            }

            catch (Exception e)
            {
                return Ok(" -- Message --" + e.Message + " -- InnerException --" + e.InnerException?.Message);

            }


        }


        [HttpPost, Route("api/HospitalRoom/Post")]
        public IHttpActionResult PostHospitalRoom(HospitalRoomCustom data)
        {
            try
            {
                // A room is a duplicate when another non-deleted room, in any hospital, has the
                // same trimmed RoomNo and RoomTitle. For example, saving ID 5 as "101"/"A" clashes
                // with room 9 "101"/"A" but not with itself. A null RoomNo or RoomTitle throws,
                // and the catch returns the message.
                if (_db.HospitalRooms.Any(r => r.ID != data.ID && !r.IsDeleted && r.RoomNo == data.RoomNo.Trim() && r.RoomTitle == data.RoomTitle.Trim()))
                {
                    return Ok("موجود من قبل");
                }
                else
                {
                    if (data.ID > 0)
                    { 
                        var HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
                        var item = _db.HospitalRooms.FirstOrDefault(r => r.ID == data.ID && (HospitalId != null ? r.HospitalID == HospitalId : true));

                        // An unknown ID, or one outside the user's hospital, changes nothing, so
                        // SaveChanges returns zero and the reply is "Error". The same happens when
                        // every submitted value equals the stored one.
                        if (item != null)
                        {
                            item.RoomNo = data.RoomNo;
                            item.RoomTitle = data.RoomTitle;
                            // A null HospitalCareTypeID keeps the current care type instead of
                            // clearing it.
                            item.HospitalCareTypeID = data.HospitalCareTypeID ?? item.HospitalCareTypeID;
                        }
                    }
                    else
                    {
                        // A user with a HospitalId always creates rooms in that hospital;
                        // data.HospitalID is used only for users without one.
                        HospitalRoom item = new HospitalRoom()
                        {
                            HospitalCareTypeID = data.HospitalCareTypeID,
                            IsDeleted = false,
                            HospitalID = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId ?? data.HospitalID,
                            InsertionDate = DateTime.Now,
                            RoomNo = data.RoomNo,
                            RoomTitle = data.RoomTitle,
                            UserId = _userId,

                        };

                        _db.HospitalRooms.Add(item);
                    }
                    return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
                }

            }

            catch (Exception ex)
            {
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);

            }
        }


        #endregion
    }
}
