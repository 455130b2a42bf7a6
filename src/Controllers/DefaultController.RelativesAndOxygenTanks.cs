/*
 * Web API actions for patient relatives, the latest state of a patient visit, dashboard patient
 * totals and hospital oxygen tanks, all working through the shared _db context and the caller's
 * _userId. Most oxygen-tank actions first read the caller's HospitalId from AspNetUsers: when it
 * is set, reads and writes are limited to that hospital, and when it is null the caller reaches
 * every hospital. Deletions are soft: the row gets IsDeleted, a deletion time and the deleting
 * user, and the readers filter those rows out. The write actions report their outcome in a 200
 * body as "ok", "Error" when SaveChanges wrote nothing, or the exception text, apart from the
 * explicit NotFound and duplicate answers.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Mvc;
using Microsoft.AspNet.Identity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Re3ayaApp.Models;
using System.Data.Entity.Validation;
using Stimulsoft.Report;
using System.Web.Hosting;

namespace Re3ayaApp.Controllers
{
  public partial class DefaultController : ApiController
    {

        #region "PatientRelative_Read_Create_ReadAll"


        [HttpGet]
        [Route("api/PatientRelative/GetPatientRelative/{patientId}")]
        public IHttpActionResult GetPatientRelative(int patientId)
        {

            // Only rows that are not soft-deleted are returned, and the relative type is flattened
            // to its Title, so the client gets display data rather than foreign keys.
            var data = _db.PatientRelatives.Where(r => r.IsDeleted == false && r.PatientID == patientId).Select(r => new { r.ID, r.RelativeType.Title, r.FullName,r.Mobile1,r.Mobile2, r.NationalID }).ToList();
            return Ok(data);

        }

        [HttpPost]
        [Route("api/PatientRelative/Delete/{id}")]
        public IHttpActionResult DeletePatientRelative(int id)
        {
            try
            {
                // If no row has this id, Find yields nothing and the next line throws. The catch
                // below then turns that into a 200 response carrying the exception text.
                var patientRelative = _db.PatientRelatives.Find(id);
                patientRelative.IsDeleted = true;
                patientRelative.DeletionDate = DateTime.Now;
                patientRelative.DeletionUserId = _userId;
               

                // SaveChanges returns the number of rows written, so a result of zero is reported
                // as "Error" instead of "ok".
                if (_db.SaveChanges() > 0)
                {
                    return Ok("ok");
                }
                return Ok("Error");
            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }



        #endregion


        [HttpGet]
        [Route("api/PatientVisit/GetPatientVisitLastStateData/{patientvisitId}")]
        public IHttpActionResult GetPatientVisitLastStateData(int patientvisitId)
        {
            // The function's result is a set of rows. Only its first row is sent, and the body is
            // null when the visit has no state row.
            var _lastStatus = _db.fn_GetPatientVisitLastStateInfo(patientvisitId).FirstOrDefault();
            return Ok(_lastStatus);
        }

        [Route("api/Dashboard/GetHospitalPatientStatistic/{hospitalId?}")]
        public IHttpActionResult GetHospitalPatientStatistic(int? hospitalId)
        {
            // A null hospitalId also fails the > 0 test, so omitting the optional route segment
            // returns every hospital as well.
            var _statistics = _db.vw_HospitalPatientStatistic.Where(r => hospitalId > 0 ? r.ID == hospitalId : true).ToList(); // 0 = all hospitals, as in the other dashboard routes
            var _totals = new
            {
                TotalRegisterPatientVentilatorNeeded = _statistics.Sum(r => r.TotalRegisterPatientVentilatorNeeded),
                TotalRegisterPatientVentilatorNotNeeded = _statistics.Sum(r => r.TotalRegisterPatientVentilatorNotNeeded),
                TotalWaitingVentilatorNeeded = _statistics.Sum(r => r.TotalWaitingVentilatorNeeded),
                TotalWaitingVentilatorNotNeeded = _statistics.Sum(r => r.TotalWaitingVentilatorNotNeeded)
            };
            // TotalMdico is the sum of both waiting counts and TotalPatients the sum of both
            // registered counts. For example, two hospitals with waiting counts of (3, 2) and (1,
            // 0) give TotalMdico = 6. UgorPatients carries the four raw totals.
            var _result = new
            {
                TotalMdico = _totals.TotalWaitingVentilatorNeeded + _totals.TotalWaitingVentilatorNotNeeded,
                TotalPatients = _totals.TotalRegisterPatientVentilatorNeeded + _totals.TotalRegisterPatientVentilatorNotNeeded,
                UgorPatients = _totals
            };
            return Ok(_result);
        }

        #region "OxygenTank_Read_Create_ReadAll"

        [HttpGet]
        [Route("api/OxygenTank/GetHospitalList")]
        public IHttpActionResult GetHospitalList(string term = "")
        {
            try
            {
                // Search matches a lower-cased, trimmed hospital name against the lower-cased
                // term, which is not trimmed. A term with spaces around it can therefore miss
                // names that would otherwise match. An empty term returns every hospital that is
                // not deleted.
                var data = _db.Hospitals.Where(r => !r.IsDeleted).AsQueryable();
                if (!string.IsNullOrEmpty(term))
                {
                    data = data.Where(a => a.HospitalName.ToLower().Trim().Contains(term.ToLower()));
                }

                return Ok(data.Select(a => new { ID = a.ID, Name = a.HospitalName }).ToList());
            }
            catch (Exception)
            {
                // Any failure in the query becomes a bare 500 with no message.
                return InternalServerError();
            }
        }
        [HttpGet]
        [Route("api/OxygenTank/GetOxygenTankType")]
        public IHttpActionResult GetOxygenTankType(string term = "")
        {
            try
            {
                // Tank types have no deletion filter here, so every type row is searchable. The
                // term is matched the same way as in GetHospitalList.
                var data = _db.OxygenTankTypes.AsQueryable();
                if (!string.IsNullOrEmpty(term))
                {
                    data = data.Where(a => a.Title.ToLower().Trim().Contains(term.ToLower()));
                }

                return Ok(data.Select(a => new { ID = a.ID, Name = a.Title }).ToList());
            }
            catch (Exception)
            {
                return InternalServerError();
            }
        }


        [HttpGet]
        [Route("api/OxygenTank/GetHospitalOxygenTankAll")]
        public HttpResponseMessage GetHospitalOxygenTankAll(DataSourceLoadOptions loadOptions)
        {
            // First throws when the current user has no AspNetUsers row. A null HospitalId turns
            // the hospital condition into true, so every hospital's tanks are listed.
            var HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
            var data = _db.HospitalOxygenTanks.Where(r => r.IsDeleted == false && (HospitalId.HasValue ? r.HospitalID == HospitalId.Value : true));
            var tanks = data.Select(r => new { r.ID, r.OxygenTankTitle, r.OxygenMinCapacity, r.OxygenMaxCapacity, r.OxygenTankType.Title, r.Hospital.HospitalName });
            // tanks is still an IQueryable, so DataSourceLoader applies the grid's filtering,
            // sorting and paging from loadOptions in the database query.
            return Request.CreateResponse(DataSourceLoader.Load(tanks, loadOptions));
        }



        [HttpGet]
        [Route("api/OxygenTank/GetByID/{id}")]
        public IHttpActionResult GetAllHospitalOxygenTankByID(int id)
        {
            var HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
            // The hospital scope is applied before the id match. A tank that belongs to another
            // hospital therefore gives a 200 with a null body, the same as a missing or deleted
            // tank. Type and hospital are returned as IDs for an edit form.
            var data = _db.HospitalOxygenTanks.Where(r => r.IsDeleted == false && (HospitalId.HasValue ? r.HospitalID == HospitalId.Value : true))
                                              .Select(r => new { r.ID, r.OxygenTankTitle, r.OxygenMinCapacity, r.OxygenMaxCapacity, r.OxygenTankTypeID, r.HospitalID })
                                              .FirstOrDefault(r => r.ID == id);


            return Ok(data);

        }

        [HttpPost]
        [Route("api/OxygenTank/Delete")]
        public IHttpActionResult DeleteHospitalOxygenTank([FromBody] HospitalOxygenTankCustom data)
        {
            try
            {
                var HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
                // NotFound covers three cases: no such tank, a tank that is already deleted, or a
                // tank outside the caller's hospital.
                var oxygenTank = _db.HospitalOxygenTanks.FirstOrDefault(r => r.ID == data.ID && r.IsDeleted == false && (HospitalId.HasValue ? r.HospitalID == HospitalId.Value : true));
                if (oxygenTank == null) return NotFound();

                oxygenTank.IsDeleted = true;
                oxygenTank.DeletionUserId = _userId;
                oxygenTank.DeletionDate = DateTime.Now;
                if (_db.SaveChanges() > 0)
                {
                    return Ok("ok");
                }
                return Ok("Error");
            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }

        [HttpPost]
        [Route("api/OxygenTank/Post")]
        public IHttpActionResult PostHospitalOxygenTank([FromBody] HospitalOxygenTankCustom data)
        {
            try
            {
                var HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
                // A caller tied to a hospital always writes to that hospital, whatever HospitalID
                // the body sends. Only callers without a hospital can choose one.
                data.HospitalID = HospitalId ?? data.HospitalID;
                data.OxygenTankTitle = data.OxygenTankTitle.Trim();
                // The title must be unique among live tanks of the same hospital. The row being
                // edited is excluded, so saving tank 5 with its own title "A" is not treated as a
                // duplicate.
                if (_db.HospitalOxygenTanks.Any(r => r.IsDeleted == false && r.OxygenTankTitle == data.OxygenTankTitle && r.HospitalID == data.HospitalID && r.ID != data.ID))
                {
                    return Ok("موجود من قبل");
                }
                // A positive ID means an edit and anything else means an insert. An edit never
                // changes HospitalID, so a tank cannot be moved to another hospital.
                if (data.ID > 0)
                {
                    var oxygenTank = _db.HospitalOxygenTanks.FirstOrDefault(r => r.ID == data.ID && r.IsDeleted == false && (HospitalId.HasValue ? r.HospitalID == HospitalId.Value : true));
                    if (oxygenTank != null)
                    {
                        oxygenTank.OxygenTankTitle = data.OxygenTankTitle;
                        oxygenTank.OxygenMinCapacity = data.OxygenMinCapacity;
                        oxygenTank.OxygenMaxCapacity = data.OxygenMaxCapacity;
                        oxygenTank.OxygenTankTypeID = data.OxygenTankTypeID;
                    }
                    else return NotFound();
                }
                else
                {
                    var oxygenTank = new HospitalOxygenTank
                    {
                        HospitalID = data.HospitalID,
                        OxygenTankTypeID = data.OxygenTankTypeID,
                        OxygenTankTitle = data.OxygenTankTitle,
                        OxygenMinCapacity = data.OxygenMinCapacity,
                        OxygenMaxCapacity = data.OxygenMaxCapacity,
                        IsDeleted = false,
                        InsertionDate = DateTime.Now,
                        UserId = _userId
                    };
                    _db.HospitalOxygenTanks.Add(oxygenTank);
                }

                if (_db.SaveChanges() > 0)
                {
                    return Ok("ok");
                }
                return Ok("Error");
            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }

        #endregion

        [HttpGet]
        [Route("api/OxygenTankRate/GetHospitalOxygenTankLastRateAll")]
        public HttpResponseMessage GetHospitalOxygenTankLastRateAll(DataSourceLoadOptions loadOptions)
        {
            int? HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
            // AsEnumerable materializes the procedure's result, so the text concatenation and the
            // later DataSourceLoader filtering and paging run in memory over all returned rows.
            var data = _db.sp_GetHospitalOxygenTankLastRate(HospitalId).AsEnumerable().Select(x => new
            {
                id = x.HospitalOxygenTankID,
                HospitalName = x.HospitalName,
                OxygenTankTitle = x.OxygenTankTitle,
                OxygenMinCapacity = x.OxygenMinCapacity,
                OxygenMaxCapacity = x.OxygenMaxCapacity,
                lastOxygenRatio = x.LastOxygenRatio,
                LastReadingValue = x.LastReadingValue,
                OxygenTankTypeTitle = x.OxygenTankTypeTitle,
                RemainingHours = x.TimeRemainingPerHour+ " س"
            }).ToList();

            return Request.CreateResponse(DataSourceLoader.Load(data, loadOptions));
        }

    }
}
