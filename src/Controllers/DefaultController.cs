/*
 * Serves Web API endpoints for hospital dashboards and hospital records through one Re3ayaDB
 * context created per controller instance. Dashboard endpoints take an optional hospital id and
 * turn a missing id into 0. They either pass that id to a stored procedure or use it to filter a
 * view, where 0 means every hospital. Hospital endpoints read non-deleted rows, soft-delete a row
 * by flagging it, and add or edit rows through one Post action. Write actions report their outcome
 * as a text body with status 200, exception text included, and stamp deletions with the user id
 * captured at construction.
 */
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Mvc;
using Microsoft.AspNet.Identity;
using Newtonsoft.Json;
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
        /// Context owned by this controller instance; every action queries and saves through it, so
        /// entities loaded and changed within a request are tracked until SaveChanges.
        /// </summary>
        Re3ayaDB _db;
        /// <summary>
        /// Id of the signed-in user, read once at construction and used only as the deleting user
        /// in DeleteHospital.
        /// </summary>
        private string _userId;
        public DefaultController()
        {
            _db = new Re3ayaDB();
            _userId = User.Identity.GetUserId();
        }


        [HttpGet]
        [Route("api/HospitalDashboard/GetDashboardData/{id?}")]
        public IHttpActionResult GetDashboardData(int? id)
        {
            // A missing route segment binds as null and becomes 0, and the stored procedure
            // receives that 0 as its argument.
            int _id = id == null ? 0 : (int)id;
            // Only the first row of the procedure result is returned; with no rows the body is
            // null.
            var data = _db.sp_MasterMedicalDashboard(_id).FirstOrDefault();
            return Ok(data);
        }
        [HttpGet]
        [Route("api/HospitalDashboard/GetHospitalDashboardData/{id?}")]
        public IHttpActionResult GetHospitalDashboardData(int? id)
        {
            int _id = id == null ? 0 : (int)id;
            var data = _db.sp_HospitalMedicalDashboard(_id).FirstOrDefault();
            return Ok(data);
        }



        [HttpGet]
        [Route("api/HospitalDashboard/MasterDashboardICUPatientTable/{id?}")]
        public IHttpActionResult MasterDashboardICUPatientTable(int? id)
        {
            int _id = id == null ? 0 : (int)id;
            // A positive id restricts the view to that hospital, while 0 or a negative id returns
            // rows for all hospitals; for example, /MasterDashboardICUPatientTable/7 keeps
            // HospitalID == 7 and /MasterDashboardICUPatientTable lists everything.
            var list = _id > 0 ? _db.vw_MasterDashboardICUPatientCount.Where(p => p.HospitalID == _id).ToList() : _db.vw_MasterDashboardICUPatientCount.ToList();
            return Ok(list);
        }

        [HttpGet]
        [Route("api/HospitalDashboard/MasterDashboardWaitingPatientTable/{id?}")]
        public IHttpActionResult MasterDashboardWaitingPatientTable(int? id)
        {
            int _id = id == null ? 0 : (int)id;
            var list = _id > 0 ? _db.vw_MasterDashboardWaitingPatientCount.Where(p => p.HospitalID == _id).ToList() : _db.vw_MasterDashboardWaitingPatientCount.ToList();
            return Ok(list);
        }


        [HttpGet]
        [Route("api/HospitalDashboard/MasterDashboardHospitalBedInUseTable/{id?}")]
        public IHttpActionResult MasterDashboardHospitalBedInUseTable(int? id)
        {
            int _id = id == null ? 0 : (int)id;
            var list = _id > 0 ? _db.vw_MasterDashboardHospitalBedInUse.Where(p => p.HospitalID == _id).ToList() : _db.vw_MasterDashboardHospitalBedInUse.ToList();
            return Ok(list);
        }
        [HttpGet]
        [Route("api/HospitalDashboard/MasterDashboardHospitalBedAvailableTable/{id?}")]
        public IHttpActionResult MasterDashboardHospitalBedAvailableTable(int? id)
        {
            int _id = id == null ? 0 : (int)id;
            var list = _id > 0 ? _db.vw_MasterDashboardHospitalBedAvailable.Where(p => p.HospitalID == _id).ToList() : _db.vw_MasterDashboardHospitalBedAvailable.ToList();
            return Ok(list);
        }
        [HttpGet]
        [Route("api/HospitalDashboard/MasterDashboardHospitalBedMaintenanceTable/{id?}")]
        public IHttpActionResult MasterDashboardHospitalBedMaintenanceTable(int? id)
        {
            int _id = id == null ? 0 : (int)id;
            // Maintenance rows come from the general bed view: beds whose HospitalUsingAllowed
            // flag is false, with the same positive-id filter as the other tables.
            var list = _id > 0 ? _db.vw_HospitalBed.Where(p => !p.HospitalUsingAllowed.Value && p.HospitalID == _id).ToList() : _db.vw_HospitalBed.Where(p => !p.HospitalUsingAllowed.Value).ToList();
            return Ok(list);
        }

        [HttpGet]
        [Route("api/HospitalDashboard/MasterDashboardHospitalVentilatorInUseTable/{id?}")]
        public IHttpActionResult MasterDashboardHospitalVentilatorInUseTable(int? id)
        {
            int _id = id == null ? 0 : (int)id;
            var list = _id > 0 ? _db.vw_MasterDashboardHospitalVentilatorInUse.Where(p => p.HospitalID == _id).ToList() : _db.vw_MasterDashboardHospitalVentilatorInUse.ToList();
            return Ok(list);
        }
        [HttpGet]
        [Route("api/HospitalDashboard/MasterDashboardHospitalVentilatorAvailableTable/{id?}")]
        public IHttpActionResult MasterDashboardHospitalVentilatorAvailableTable(int? id)
        {
            int _id = id == null ? 0 : (int)id;
            var list = _id > 0 ? _db.vw_MasterDashboardHospitalVentilatorAvailable.Where(p => p.HospitalID == _id).ToList() : _db.vw_MasterDashboardHospitalVentilatorAvailable.ToList();
            return Ok(list);
        }

        [HttpGet]
        [Route("api/HospitalDashboard/MasterDashboardHospitalVentilatorMaintenanceTable/{id?}")]
        public IHttpActionResult MasterDashboardHospitalVentilatorMaintenanceTable(int? id)
        {
            int _id = id == null ? 0 : (int)id;
            // Mirrors the bed maintenance query, using the ventilator view and its
            // HospitalUsingAllowed flag.
            var list = _id > 0 ? _db.vw_HospitalVentilator.Where(p => !p.HospitalUsingAllowed.Value && p.HospitalID == _id).ToList() : _db.vw_HospitalVentilator.Where(p => !p.HospitalUsingAllowed.Value).ToList();
            return Ok(list);
        }

        [HttpGet]
        [Route("api/HospitalDashboard/HospitalDashboardDoctorTable/{id?}")]
        public IHttpActionResult HospitalDashboardDoctorTable(int? id)
        {

            int _id = id == null ? 0 : (int)id;
            // This view's column is HospitalId rather than HospitalID, but the filter rule is the
            // same.
            var list = _id > 0 ? _db.vw_HospitalDashboardDoctorList.Where(p => p.HospitalId == _id).ToList() : _db.vw_HospitalDashboardDoctorList.ToList();
            return Ok(list);
        }




        [HttpGet]
        [Route("api/HospitalDashboard/HospitalMedicalDashboard/{id?}")]
        public IHttpActionResult HospitalMedicalDashboard(int? id)
        {
            int _id = id == null ? 0 : (int)id;
            // GetHospitalDashboardData calls the same procedure and keeps only the first row; this
            // action returns every row.
            var list = _db.sp_HospitalMedicalDashboard(_id).ToList();
            return Ok(list);
        }
       



        [HttpGet]
        [Route("api/HospitalDashboard/MissedPatientDoctorTransactionList/{id?}")]
        public IHttpActionResult MissedPatientDoctorTransactionList(int? id)
        {
            int _id = id == null ? 0 : (int)id;
            var list = _db.sp_MissedPatientDoctorTransactionList(_id).ToList();
            return Ok(list);
        }




        [HttpGet]
        [Route("api/HospitalDashboard/MissedPatientInformationRecordList/{id?}")]
        public IHttpActionResult MissedPatientInformationRecordList(int? id)
        {
            int _id = id == null ? 0 : (int)id;
            // The whole result set of the procedure is returned as a list.
            var list = _db.sp_MissedPatientInformationRecordCount(_id).ToList();
            return Ok(list);
        }





        [HttpGet]
        [Route("api/Hospital/GetAll")]
        public HttpResponseMessage GetAllHospital(DataSourceLoadOptions loadOptions)
        {
            // Selects only non-deleted hospitals, projected to six fields; the query is not
            // executed yet at this point.
            var res = _db.Hospitals.Where(r => r.IsDeleted == false).Select(r => new
            {
                r.ID,
                r.HospitalName,
                 r.HospitalAddress,
                 r.HospitalLogoUrl,
                 r.Latitude,
                 r.Longitude

            });
            // DataSourceLoader applies the DevExtreme loadOptions (filtering, sorting, paging,
            // grouping) to the query, and the result is wrapped in a 200 response.
            return Request.CreateResponse(DataSourceLoader.Load(res, loadOptions));

        }

        [HttpGet]
        [Route("api/Hospital/GetByID/{id}")]

        public IHttpActionResult GetAllHospitalGetByID(int id)
        {

            // Uses the same projection as GetAllHospital; the ID match runs after the IsDeleted
            // filter, so a soft-deleted or unknown hospital yields a null body with status 200,
            // not NotFound.
            var res = _db.Hospitals.Where(r => r.IsDeleted == false).Select(r => new
            {
                r.ID,
                r.HospitalName,
                r.HospitalAddress,
                r.HospitalLogoUrl,
                r.Latitude,
                r.Longitude

            }).FirstOrDefault(r => r.ID == id);

            return Ok(res);
        }





        [HttpPost]
        [Route("api/Hospital/Delete")]
        public IHttpActionResult DeleteHospital(HospitalCustom data)
        {
            try
            {
                // Find checks tracked entities before querying; if no hospital has data.ID, the
                // next line throws and the catch returns the exception text.
                var hospital = _db.Hospitals.Find(data.ID);
                // Soft delete: the row stays, flagged and stamped with local time and user, and
                // the read actions exclude it through IsDeleted.
                hospital.IsDeleted = true;
                hospital.DeletionDate = DateTime.Now;
                hospital.DeletionUserId = _userId;
                var res = _db.SaveChanges();
                // SaveChanges returns the number of affected rows, and 0 yields "Error".
                return Ok(res > 0 ? "ok" : "Error");
            }
            catch (Exception ex)
            {
                // Failures still return status 200, with the message and the first inner
                // exception's message in the body; the ?. keeps a missing inner exception from
                // throwing.
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }


        [HttpPost]
        [Route("api/Hospital/Post")]
        public IHttpActionResult PostHospital(HospitalCustom data)
        {
            try
            {
                // Rejects a save when another non-deleted hospital has the same trimmed name,
                // address and logo URL; excluding data.ID lets an edit keep its own values. Only
                // the incoming name is trimmed, so " A " matches a stored "A", but an address that
                // differs only in spaces does not. A null HospitalName throws here and ends in the
                // catch.
                if (_db.Hospitals.Any(r => r.ID != data.ID && !r.IsDeleted && r.HospitalName == data.HospitalName.Trim() && r.HospitalAddress == data.HospitalAddress && r.HospitalLogoUrl == data.HospitalLogoUrl))
                    return Ok("اسم المستشفى مسجل من قبل");

                // A positive ID edits an existing row; 0 or less falls through to the insert
                // below.
                if (data.ID > 0)
                {

                    var hospital = _db.Hospitals.FirstOrDefault(r => r.ID == data.ID);
                    if (hospital != null)
                    {
                        hospital.HospitalName = data.HospitalName;
                        hospital.HospitalAddress = data.HospitalAddress;
                        hospital.Latitude = data.Latitude;
                        hospital.Longitude = data.Longitude;
                        // A null or empty logo URL keeps the stored logo, so an edit without a new
                        // image does not clear it.
                        if (!string.IsNullOrEmpty(data.HospitalLogoUrl))
                        {
                            hospital.HospitalLogoUrl = data.HospitalLogoUrl;
                        }
                    }
                    else return NotFound();
                    var resEdit = _db.SaveChanges();
                    // When the submitted values already match, SaveChanges affects no rows and a
                    // fixed Arabic message is returned instead of "ok".
                    return Ok(resEdit > 0 ? "ok" : "لايوجد تعديل");
                }


                // The new row takes the untrimmed values from data, and its ID is not set from
                // data.
                Hospital NewHospital = new Hospital
                {
                    HospitalName = data.HospitalName,
                    HospitalAddress = data.HospitalAddress,
                    HospitalLogoUrl = data.HospitalLogoUrl,
                    Latitude = data.Latitude,
                    Longitude = data.Longitude


                };

                _db.Hospitals.Add(NewHospital);
                var resAdd = _db.SaveChanges();
                // A zero save count returns a fixed Arabic message instead of "ok"; exceptions go
                // to the catch below.
                return Ok(resAdd > 0 ? "ok" : "حدث خطأ برجاء الاتصال بالدعم الفنى");

            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }

    }
}
