/*
 * Serves Web API endpoints for outing reasons, hospital ventilators with their state history, and
 * hospital equipment states, using the _db context and _userId set elsewhere in the partial class.
 * List endpoints filter out soft-deleted rows, project them to anonymous shapes and pass them to
 * DevExtreme's DataSourceLoader, which applies the grid's paging, sorting and filtering from
 * loadOptions. Write endpoints insert, update or soft delete, then answer "ok" or "Error"
 * depending on whether SaveChanges wrote anything. Ventilator endpoints restrict rows to the
 * caller's HospitalId when the user has one, and a ventilator's current state is its non-deleted
 * state row with the highest ID.
 */
using System;
using DevExtreme.AspNet.Mvc;
using DevExtreme.AspNet.Data;
using System.Net.Http;
using System.Linq;
using System.Web.Http;
using Re3ayaApp.Models;
using System.Data.SqlClient;
using Microsoft.AspNet.Identity.EntityFramework;
namespace Re3ayaApp.Controllers 
{ 
    public partial class DefaultController : ApiController
    {
        // OutingReason
        [HttpGet]
        [Route("api/OutingReason/GetAll")]
        public HttpResponseMessage GetAllOutingReason(DataSourceLoadOptions loadOptions)
        {
            // The projection keeps this a query rather than a list, so the loader's options are
            // composed onto it before rows are read.
            var outingReasons = _db.OutingReasons.Where(r => r.IsDeleted == false)
                .Select(r => new
                {
                    ID = r.ID,
                    ReasonTitle = r.ReasonTitle,
                    ICUAllowed= r.ICUAllowed,
                    ReceptionAllowed = r.ReceptionAllowed
                });

            // Load returns a result object holding the requested page and any totals or groups,
            // which CreateResponse serializes as the body.
            return Request.CreateResponse(DataSourceLoader.Load(outingReasons, loadOptions));
        }

        [HttpPost]
        [Route("api/OutingReason/Delete")]
        public IHttpActionResult DeleteOutingReason([FromBody] OutingReasonCustom data)
        {
            try
            {
                // Find looks up by primary key, checking entities already tracked by the context
                // before querying the database.
                OutingReason outingReason = _db.OutingReasons.Find(data.ID);
                outingReason.IsDeleted = true;
                outingReason.DeletionDate = DateTime.Now;
                outingReason.DeletionUserId = _userId;
                // SaveChanges returns the number of entries written, so a call that changed
                // nothing reports "Error" instead of "ok".
                return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
            }
            catch (Exception ex)
            {
                // Failures still return 200 with the exception text, so callers must read the body
                // rather than the status code to detect an error.
                return Ok(" -- Message --" +
                    ex.Message +
                    " -- InnerException --" + ex.InnerException?.Message);
            }
        }

        [HttpPost]
        [Route("api/OutingReason/Post")]
        public IHttpActionResult PostOutingReason([FromBody] OutingReasonCustom data)
        {
            try
            {
                OutingReason outingReason;
                // A positive ID means edit an existing row, and zero or a negative ID means create
                // a new one.
                if (data.ID > 0)
                {
                    outingReason = _db.OutingReasons.Find(data.ID);
                    outingReason.ReasonTitle = data.ReasonTitle;
                    outingReason.ReceptionAllowed = data.ReceptionAllowed;
                    outingReason.ICUAllowed = data.ICUAllowed;
                }
                else
                {
                    // New rows start not deleted and are stamped with the insert time and the
                    // current user.
                    outingReason = new OutingReason()
                    {
                        ReasonTitle = data.ReasonTitle,
                        ReceptionAllowed=data.ReceptionAllowed,
                        ICUAllowed=data.ICUAllowed,
                        IsDeleted = false,
                        InsertionDate = DateTime.Now,
                        UserId = _userId
                    };
                    _db.OutingReasons.Add(outingReason);
                }
                return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" +
                    ex.Message +
                    " -- InnerException --" + ex.InnerException?.Message);
            }
        }

        // HospitalVentilator

        [HttpGet]
        [Route("api/HospitalVentilator/GetAll")]
        public HttpResponseMessage GetAllHospitalVentilator(DataSourceLoadOptions loadOptions)
        {
            // First throws if no user row matches _userId, and since there is no try block here
            // the exception leaves the action; HospitalId is nullable.
            var HospitalId = _db.AspNetUsers.First(r=>r.Id==_userId).HospitalId;

            // With HospitalId 3 only hospital 3's ventilators pass, while a null HospitalId makes
            // the condition true so every hospital's ventilators are listed.
            var ventilators = _db.HospitalVentilators.Where(r => r.IsDeleted == false && (HospitalId!=null?r.HospitalID==HospitalId.Value:true))
                .Select(r => new
                {
                    ID = r.ID,
                    VentilatorNo = r.VentilatorNo,
                    VentilatorSerialNo = r.VentilatorSerialNo,
                    HospitalName = r.Hospital.HospitalName,
                    Title = r.HospitalVentilatorStates.Where(x => !x.IsDeleted).OrderByDescending(x=>x.ID).FirstOrDefault().HospitalEquipmentState.Title
                });

            // The loader applies the grid's paging and filters to the already hospital-scoped
            // query.
            return Request.CreateResponse(DataSourceLoader.Load(ventilators, loadOptions));
        }


        [HttpGet]
        [Route("api/HospitalVentilator/GetHospitalVentilatorByID/{id}")]
        public IHttpActionResult GetHospitalVentilatorByID(int id)
        {
            // Unlike the list, this returns the current state's ID rather than its title and the
            // raw HospitalID, and yields null when no ventilator has that ID.
            var ventilator = _db.HospitalVentilators.Where(r => r.ID == id)
                .Select(r => new
                {
                    ID = r.ID,
                    VentilatorNo = r.VentilatorNo,
                    VentilatorSerialNo = r.VentilatorSerialNo,
                    HospitalID = r.HospitalID,
                    HospitalVentilatorStatesID = r.HospitalVentilatorStates.Where(x => !x.IsDeleted).OrderByDescending(x=>x.ID).FirstOrDefault().HospitalEquipmentStateID
                }).FirstOrDefault();

            return Ok(ventilator);
        }

        [HttpGet]
        [Route("api/HospitalVentilator/GetHospitalVentilatorStateHistoryByID/{id}")]
        public IHttpActionResult GetHospitalVentilatorStateHistoryByID(int id)
        {
            // Every non-deleted state row for the ventilator is returned with no ordering applied,
            // and the ID field carries the ventilator's ID, not the state row's.
            var stateHistory = _db.HospitalVentilatorStates.Where(a => a.HospitalVentilatorID == id && a.IsDeleted == false)
                .Select(a => new
                {
                    ID = a.HospitalVentilatorID,
                    HospitalEquipmentStateID = a.HospitalEquipmentStateID,
                    Title = a.HospitalEquipmentState.Title,
                    InsertionDate = a.InsertionDate
                }).ToList();

            return Ok(stateHistory);
        }

        [HttpPost]
        [Route("api/HospitalVentilator/Delete")]
        public IHttpActionResult DeleteHospitalVentilator([FromBody] HospitalVentilatorCustom data)
        {
            try
            {
                // The same hospital scoping as the list applies, so a ventilator of another
                // hospital or one already deleted gives NotFound.
                var HospitalId = _db.AspNetUsers.First(r=>r.Id==_userId).HospitalId;
                HospitalVentilator hospitalVentilator = _db.HospitalVentilators.FirstOrDefault(r => r.ID == data.ID && r.IsDeleted == false && (HospitalId!=null?r.HospitalID==HospitalId.Value:true));
                if (hospitalVentilator == null) return NotFound();
                hospitalVentilator.IsDeleted = true;
                hospitalVentilator.DeletionDate = DateTime.Now;
                hospitalVentilator.DeletionUserId = _userId;
                // Deletion is a soft delete, which the list excludes by its IsDeleted filter.
                return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" +
                    ex.Message +
                    " -- InnerException --" + ex.InnerException?.Message);
            }
        }

        [HttpPost]
        [Route("api/HospitalVentilator/ChangeState")]
        public IHttpActionResult ChangeStateHospitalVentilator([FromBody] HospitalVentilatorCustom data)
        {
            try
            {
                var HospitalId = _db.AspNetUsers.First(r=>r.Id==_userId).HospitalId;
                // Looked up with the same hospital and deletion rules as Delete before any state
                // is recorded.
                HospitalVentilator hospitalVentilator = _db.HospitalVentilators.FirstOrDefault(r => r.ID == data.ID && r.IsDeleted == false && (HospitalId!=null?r.HospitalID==HospitalId.Value:true));
                if (hospitalVentilator == null) return NotFound();
                // A state change appends a new row instead of editing one, keeping the history
                // that GetHospitalVentilatorStateHistoryByID reads; the list and detail queries
                // treat the highest-ID non-deleted row as current.
                hospitalVentilator.HospitalVentilatorStates.Add(new HospitalVentilatorState()
                {
                    HospitalEquipmentStateID=data.HospitalEquipmentStateID,
                    IsDeleted = false,
                    InsertionDate = DateTime.Now,
                    UserId = _userId
                });
                return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" +
                    ex.Message +
                    " -- InnerException --" + ex.InnerException?.Message);
            }
        }

        [HttpPost]
        [Route("api/HospitalVentilator/Post")]
        public IHttpActionResult PostHospitalVentilator([FromBody] HospitalVentilatorCustom data)
        {
            try
            {
                var HospitalId = _db.AspNetUsers.First(r=>r.Id==_userId).HospitalId;
                // Zero means create, and any other ID is treated as an update of an existing
                // ventilator.
                if (data.ID == 0)
                {
                    // A user tied to a hospital always creates ventilators for that hospital, and
                    // only a user without one uses the HospitalID sent by the client.
                    var HospitalVentilator = new HospitalVentilator()
                    {
                        HospitalID=HospitalId ?? data.HospitalID,
                        VentilatorNo = data.VentilatorNo,
                        VentilatorSerialNo = data.VentilatorSerialNo,
                        IsDeleted = false,
                        InsertionDate = DateTime.Now,
                        UserId = _userId
                    };
                    // The initial state is attached to the new ventilator's collection so both
                    // rows are inserted by the single SaveChanges below.
                    HospitalVentilator.HospitalVentilatorStates.Add(new HospitalVentilatorState()
                    {
                        HospitalEquipmentStateID = data.HospitalEquipmentStateID,
                        IsDeleted = false,
                        InsertionDate = DateTime.Now,
                        UserId = _userId
                    });

                    _db.HospitalVentilators.Add(HospitalVentilator);
                    return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
                }
                else
                {
                    // Updates follow the same hospital and deletion scoping as Delete, so an
                    // unreachable ventilator gives NotFound.
                    var HospitalVentilator= _db.HospitalVentilators.FirstOrDefault(a=>a.ID == data.ID && a.IsDeleted == false && (HospitalId!=null?a.HospitalID==HospitalId.Value:true));
                    if (HospitalVentilator == null) return NotFound();
                    HospitalVentilator.VentilatorNo = data.VentilatorNo;
                    HospitalVentilator.VentilatorSerialNo = data.VentilatorSerialNo;
                    // The state is not changed here; state changes go through ChangeState so they
                    // are recorded as history.
                    HospitalVentilator.HospitalID = HospitalId ?? data.HospitalID;
                    return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
                }
            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" +
                    ex.Message +
                    " -- InnerException --" + ex.InnerException?.Message);
            }
        }

        // HospitalEquipmentState
        [HttpGet]
        [Route("api/HospitalEquipmentState/GetAll")]
        public HttpResponseMessage GetAllHospitalEquipmentState(DataSourceLoadOptions loadOptions)
        {
            // Each allowed flag is returned with the state so the client can tell which kinds of
            // equipment a state may be chosen for.
            var equipmentStates = _db.HospitalEquipmentStates.Where(r=>r.IsDeleted==false)
                .Select(r => new
                {
                    ID = r.ID,
                    Title = r.Title,
                    HospitalBedAllowed = r.HospitalBedAllowed,
                    HospitalVentilatorAllowed=r.HospitalVentilatorAllowed,
                    HospitalUsingAllowed = r.HospitalUsingAllowed,
                    HospitalCostAllowed = r.HospitalCostAllowed
                });

            return Request.CreateResponse(DataSourceLoader.Load(equipmentStates, loadOptions));
        }

        [HttpGet]
        [Route("api/OutingReason/GetbyID/{id}")]
        public IHttpActionResult OutingReasonGetbyID(int id)
        {
            // No IsDeleted filter is applied here, so soft-deleted reasons are still returned, and
            // the full entity is sent rather than a projection; an unknown ID returns null.
            var outingReason = _db.OutingReasons.FirstOrDefault(r => r.ID == id);

            return Ok(outingReason);
        }


    }
}
