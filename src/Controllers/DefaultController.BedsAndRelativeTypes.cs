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
                int? HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
                var q = _db.HospitalRooms.Where(r => !r.IsDeleted && (HospitalId != null ? r.HospitalID == HospitalId : true)).AsQueryable();

                if (!string.IsNullOrEmpty(term))
                {
                    q = q.Where(a => a.RoomTitle.ToLower().Trim().Contains(term.ToLower()));
                }

                var b = q.Select(a => new { ID = a.ID, Name = a.Hospital.HospitalName + " - " + a.RoomNo + " - " + a.RoomTitle }).ToList();

                return Ok(b);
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
                var q = _db.HospitalEquipmentStates.Where(r => r.HospitalBedAllowed == true && !r.IsDeleted).AsQueryable();
               
                if (!string.IsNullOrEmpty(term))
                {
                    q = q.Where(a => a.Title.ToLower().Trim().Contains(term.ToLower()));
                }

                var b = q.Select(a => new { ID = a.ID, Name = a.Title }).ToList();

                return Ok(b);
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
            int? HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
            var Q = _db.HospitalBeds.Where(r => !r.IsDeleted && (HospitalId != null ? r.HospitalRoom.HospitalID == HospitalId : true)).Select(r => new
            {
                ID = r.ID,
                BedNo = r.BedNo,
                RoomTitle = r.HospitalRoom.RoomTitle,
                HospitalName = r.HospitalRoom.Hospital.HospitalName,
                HospitalCareTypeList = r.HospitalCareTypeList,
                Title = r.HospitalBedStates.OrderByDescending(x => x.ID).FirstOrDefault().HospitalEquipmentState.Title,
            }).AsQueryable();

            return Request.CreateResponse(DataSourceLoader.Load(Q, loadOptions));
        }

        [HttpGet]
        [Route("api/HospitalBed/GetAllHospitalBedByID/{id}")]
        public IHttpActionResult GetAllHospitalBedByID(int id)
        {
            var Q = _db.HospitalBeds.Where(r => r.ID == id && !r.IsDeleted).Select(r => new
            {
                ID = r.ID,
                BedNo = r.BedNo,
                HospitalRoomID = r.HospitalRoomID,
                HospitalCareTypeList = r.HospitalCareTypeList,
            }).FirstOrDefault();

            return Ok(Q);

        }

        [HttpPost]
        [Route("api/HospitalBed/Delete")]
        public IHttpActionResult DeleteHospitalBed(HospitalRoomCustom data)
        {
            try
            {
                int? HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
                HospitalBed _HospitalBed = _db.HospitalBeds.FirstOrDefault(r => r.ID == data.ID && !r.IsDeleted && (HospitalId != null ? r.HospitalRoom.HospitalID == HospitalId : true));
                if (_HospitalBed == null) return NotFound();

                _HospitalBed.IsDeleted = true;
                _HospitalBed.DeletionDate = DateTime.Now;
                _HospitalBed.DeletionUserId = _userId;
                string str = _db.SaveChanges() > 0 ? "ok" : "Error";
                return Ok(str);
            }
            catch (Exception e)
            {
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
                if (!_db.HospitalRooms.Any(r => r.ID == data.HospitalRoomID && (HospitalId != null ? r.HospitalID == HospitalId : true))) return NotFound();

                if (data.ID > 0)

                {
                    var _HospitalBed = _db.HospitalBeds.FirstOrDefault(a => a.ID == data.ID && !a.IsDeleted && (HospitalId != null ? a.HospitalRoom.HospitalID == HospitalId : true));
                    if (_HospitalBed == null) return NotFound();
                    _HospitalBed.BedNo = data.BedNo;
                    _HospitalBed.HospitalRoomID = data.HospitalRoomID;
                    _HospitalBed.HospitalCareTypeList = data.HospitalCareTypeList;

                    string res = _db.SaveChanges() > 0 ? "ok" : "لايوجد تعديل";
                    return Ok(res);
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

                    HospitalBed.HospitalBedStates.Add(new HospitalBedState
                    {
                        HospitalEquipmentStateID = data.HospitalEquipmentStateID,
                        IsDeleted = false,
                        InsertionDate = DateTime.Now,
                        UserId = _userId

                    });

                    _db.HospitalBeds.Add(HospitalBed);

                    string str = _db.SaveChanges() > 0 ? "ok" : "Error";
                    return Ok(str);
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

                HospitalBedState _HospitalBedState = new HospitalBedState
                {
                    HospitalEquipmentStateID = data.HospitalEquipmentStateID,
                    IsDeleted = false,
                    InsertionDate = DateTime.Now,
                    UserId = _userId
                };
                _HospitalBed.HospitalBedStates.Add(_HospitalBedState);

                int i = _db.SaveChanges();

                if (!_db.HospitalEquipmentStates.Find(_HospitalBedState.HospitalEquipmentStateID).HospitalUsingAllowed)
                {
                    var _NotificationManager = new NotificationManager();
                    _NotificationManager.BedMaintenanceRequestFireNotification(_HospitalBedState.ID);
                }


                string str = i > 0 ? "ok" : "Error";
                return Ok(str);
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
                if (!_db.HospitalBeds.Any(r => r.ID == data.HospitalBedID && !r.IsDeleted && (HospitalId != null ? r.HospitalRoom.HospitalID == HospitalId : true))) return NotFound();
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

                var _HospitalEquipmentState = _db.HospitalEquipmentStates.SingleOrDefault(s => s.ID == _hospitalBedState.HospitalEquipmentStateID);

                _db.HospitalBedStates.Add(_hospitalBedState);

                int i = _db.SaveChanges();

                if (!_HospitalEquipmentState.HospitalUsingAllowed)
                {
                    var _NotificationManager = new NotificationManager();
                    _NotificationManager.BedMaintenanceRequestFireNotification(_hospitalBedState.ID);
                }

                string str = i > 0 ? "ok" : "Error";
                return Ok(str);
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


            var Q = _db.HospitalBedStates.Where(a => a.HospitalBedID == id).Select(a => new
            {
                ID = a.HospitalBedID,
                Title = a.HospitalEquipmentState.Title,
                InsertionDate = a.InsertionDate,

            }).ToList();

            return Ok(Q);
        }
        #endregion

        #region  RelativeType

        [HttpGet]
        [Route("api/RelativeType/GetAll")]
        public HttpResponseMessage GetAllRelativeType(DataSourceLoadOptions loadOptions)
        {
            var Q = _db.RelativeTypes.Where(r => !r.IsDeleted).Select(r => new
            {
                ID = r.ID,
                Title = r.Title
            });

            return Request.CreateResponse(DataSourceLoader.Load(Q, loadOptions));
        }



      


        [HttpPost]
        [Route("api/RelativeType/Delete")]
        public IHttpActionResult DeleteRelativeType(RelativeTypeCustom data)
        {
            try
            {
                var Q = _db.RelativeTypes.Find(data.ID);

                Q.IsDeleted = true;
                Q.DeletionDate = DateTime.Now;
                Q.DeletionUserId = _userId;
                string str = _db.SaveChanges() > 0 ? "ok" : "Error";
                return Ok(str);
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
                var Q = data.ID > 0 ? _db.RelativeTypes.Find(data.ID) : _db.RelativeTypes.Add(new RelativeType
                {
                    IsDeleted = false,
                    InsertionDate = DateTime.Now,
                    UserId = _userId
                });
                Q.Title = data.Title;

                string str = _db.SaveChanges() > 0 ? "ok" : "Error";
                return Ok(str);
            }
            catch (Exception e)
            {
                return Ok(" -- Message --" + e.Message + " -- InnerException --" + e.InnerException?.Message);
            }
        }

     

        #endregion
    }
}
