/*
 * Web API actions that maintain a tree of diagnoses and a list of patient states, and attach care
 * items and diagnoses to a patient visit. Every action works through the controller's shared _db
 * context and stamps the current _userId on inserts and deletions. Deletes are soft: the row gets
 * IsDeleted, DeletionDate and DeletionUserId, and most reads filter on IsDeleted. Writes answer
 * "ok" when SaveChanges reports at least one affected row and a failure string otherwise. Adding
 * visit care or a visit diagnosis requires the current user to map to a non-deleted doctor.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using Re3ayaApp.Models;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Web.Http.Results;
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Mvc;
using Microsoft.Owin.Security;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.SqlServer;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.Data;
using System.Net.Http.Headers;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Web;
using System.Data.Entity.Core.EntityClient;
using Microsoft.Owin;

namespace Re3ayaApp.Controllers
{
    public partial class DefaultController : ApiController
    {
        [HttpGet]
        [Route("api/Diagnose/BindDiagnoseTree")]
        public IHttpActionResult BindDiagnoseTree()
        {
            try
            {
                // Top-level diagnoses (null ParentID) get "#" as their parent so the client can
                // tell roots from children, and parent IDs are sent as strings. Example: a row
                // with ID 7 and ParentID 2 is sent with Parent "2".
                var data = _db.Diagnoses.Where(r => !r.IsDeleted)
                        .Select(r => new
                        {
                            ID = r.ID,
                            Parent = r.ParentID != null ? r.ParentID.ToString() : "#",
                            Text = r.DiagnoseTitle
                        }).ToList();
                // The ID sort runs in memory on the already-loaded list, ascending.
                return Ok(data.OrderBy(a => a.ID));
            }
            catch (Exception)
            {
                // Any failure gives an empty 500 response, unlike the POST actions, which return
                // the exception text with status 200.
                return InternalServerError();
            }
        }

        [HttpPost]
        [Route("api/Diagnose/Post")]
        public IHttpActionResult PostDiagnose(DiagnoseCustom data)
        {
            try
            {
                // A positive ID means edit and anything else means insert. An edit changes only
                // the title and never moves the node to another parent. If the ID is unknown or
                // already deleted, nothing is changed, so SaveChanges returns 0 and the caller
                // gets "Error".
                if (data.ID > 0)
                {
                    var item = _db.Diagnoses.Where(r => !r.IsDeleted && r.ID == data.ID).FirstOrDefault();
                    if (item != null)
                    {
                        item.DiagnoseTitle = data.DiagnoseTitle;
                    }
                }
                else
                {
                    var item = new Diagnose
                    {
                        ParentID = data.ParentID,
                        DiagnoseTitle = data.DiagnoseTitle,
                        InsertionDate = DateTime.Now,
                        IsDeleted = false,
                        UserId = _userId
                    };
                    _db.Diagnoses.Add(item);
                }

                var result = _db.SaveChanges() > 0 ? "ok" : "Error";
                return Ok(result);
            }
            catch (Exception ex)
            {
                // Errors still come back as 200 OK, so callers must check the body for "ok" rather
                // than rely on the status code.
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }

        [HttpGet]
        [Route("api/Diagnose/Delete/{id}")]
        public IHttpActionResult DeleteDiagnose(int id)
        {
            // There is no IsDeleted filter here, so deleting an already-deleted diagnosis
            // overwrites its deletion date and user. Only this row is flagged, and its child
            // diagnoses keep their own IsDeleted value.
            var item = _db.Diagnoses.Where(r => r.ID == id).FirstOrDefault();
            if (item != null)
            {
                item.IsDeleted = true;
                item.DeletionDate = DateTime.Now;
                item.DeletionUserId = _userId;
            }

            // An unknown id changes nothing, so SaveChanges returns 0 and the failure text is
            // returned.
            var result = _db.SaveChanges() > 0 ? "ok" : "لم يتم الحفظ";
            return Ok(result);
        }

        [HttpGet]
        [Route("api/PatientState/GetAll")]
        public HttpResponseMessage GetAllPatientState(DataSourceLoadOptions loadOptions)
        {
            // No soft-delete filter is applied here. The query stays IQueryable, so
            // DataSourceLoader applies the paging, sorting and filtering in loadOptions before the
            // rows are read.
            var data = _db.PatientStates.Select(r => new
            {
                ID = r.ID,
                Title = r.Title,
                IsReceptionState = r.IsReceptionState,
                IsIntensiveCareState = r.IsIntensiveCareState
            });

            return Request.CreateResponse(DataSourceLoader.Load(data, loadOptions));
        }


        [HttpPost]
        [Route("api/PatientState/Post")]
        public IHttpActionResult PostPatientState(PatientStateCustom data)
        {
            try
            {

                // The record being edited is excluded, so saving a state under its own title
                // passes. Example: if "Stable" exists with ID 3, a post with ID 3 and title
                // "Stable" is accepted, while a post with ID 0 and the same title is rejected.
                var isExists = _db.PatientStates.Where(r => r.Title == data.Title && r.ID != data.ID).Any();
                if (!isExists)
                {
                    // Find returns null for an unknown positive ID, so the next assignment throws
                    // and the catch block returns the exception text.
                    var record = data.ID > 0 ? _db.PatientStates.Find(data.ID) : _db.PatientStates.Add(new PatientState());
                    record.Title = data.Title;
                    record.IsReceptionState = data.IsReceptionState;
                    record.IsIntensiveCareState = data.IsIntensiveCareState;
                    var result = _db.SaveChanges() > 0 ? "ok" : "Error";
                    return Ok(result);

                }
                else
                {
                    return Ok("This state is already exists");
                }
            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }

        [HttpGet]
        [Route("api/PatientVisitCare/GetAll/{patientVisitID}")]
        public HttpResponseMessage GetAllPatientVisitCare(DataSourceLoadOptions loadOptions, int patientVisitID)
        {

            // Only care rows of this visit that are not soft-deleted are listed.
            var visitCares = _db.PatientVisitCares.Where(r => !r.IsDeleted && r.PatientVisitID == patientVisitID);

            // ToList runs the query first, so DataSourceLoader then sorts and pages the in-memory
            // list. A null or empty remark is sent as "".
            var data = visitCares.Select(r => new
            {
                ID = r.ID,
                Title = r.HospitalCareType.Title,
                HospitalCareRemark = r.HospitalCareRemark.Length > 0 ? r.HospitalCareRemark : ""
            }).ToList();

            return Request.CreateResponse(DataSourceLoader.Load(data, loadOptions));
        }


        [HttpPost]
        [Route("api/PatientVisitCare/Post")]
        public IHttpActionResult PostPatientVisitCare(PatientVisitCareCustom data)
        {
            try
            {
                // Users with no active doctor record get "NotAllowed" and nothing is saved.
                var doctor = _db.Doctors.Where(r => !r.IsDeleted && r.DoctorUserId == _userId).FirstOrDefault();
                if (doctor != null)
                {
                    // No check is made for an existing row with the same visit and care type, so
                    // the same care can be added more than once.
                    var record = new PatientVisitCare
                    {
                        HospitalCareRemark = data.HospitalCareRemark,
                        HospitalCareTypeID = data.HospitalCareTypeID,
                        DoctorID = doctor.ID,
                        InsertionDate = DateTime.Now,
                        UserId = _userId,
                        PatientVisitID = data.PatientVisitID
                    };
                    _db.PatientVisitCares.Add(record);
                    var result = _db.SaveChanges() > 0 ? "ok" : "Error";
                    return Ok(result);


                }
                else
                {
                    return Ok("NotAllowed");
                }
            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }

        [HttpGet]
        [Route("api/PatientVisitCare/Delete/{id}")]
        public IHttpActionResult DeletePatientVisitCare(int id)
        {
            // Already-deleted rows are skipped, so repeating the call for the same id returns
            // "Error".
            var record = _db.PatientVisitCares.Where(r => !r.IsDeleted && r.ID == id).FirstOrDefault();
            if (record != null)
            {
                record.DeletionDate = DateTime.Now;
                record.DeletionUserId = _userId;
                record.IsDeleted = true;
            }
            var result = _db.SaveChanges() > 0 ? "ok" : "Error";
            return Ok(result);
        }

        [HttpGet]
        [Route("api/PatientVisitCare/Delete2/{PatientVisitID}/{HospitalCareTypeID}")]
        public IHttpActionResult DeletePatientVisitCare(int PatientVisitID, int HospitalCareTypeID)
        {
            // This deletes by visit and care type instead of row ID. If duplicates exist, only the
            // first match is flagged and the others stay active.
            var record = _db.PatientVisitCares.Where(r => !r.IsDeleted && r.PatientVisitID == PatientVisitID && r.HospitalCareTypeID == HospitalCareTypeID).FirstOrDefault();
            if (record != null)
            {
                record.DeletionDate = DateTime.Now;
                record.DeletionUserId = _userId;
                record.IsDeleted = true;
            }
            var result = _db.SaveChanges() > 0 ? "ok" : "Error";
            return Ok(result);
        }

        [HttpGet]
        [Route("api/PatientVisitCare/GetHospitalCareTypes")]
        public IHttpActionResult GetHospitalCareTypes(string term = "")
        {
            try
            {
                // Deleted care types are left out before any search filter is applied.
                var data = _db.HospitalCareTypes.Where(a => !a.IsDeleted);
                if (!string.IsNullOrEmpty(term))
                {
                    // The stored title is lowercased and trimmed, while the term is only
                    // lowercased, then matched as a substring. Example: term "Blood" matches the
                    // title " Blood Test", but a term with padding spaces matches only titles that
                    // contain those spaces.
                    data = data.Where(a => a.Title.ToLower().Trim().Contains(term.ToLower())).AsQueryable();
                }
                // Returns ID and Name pairs for a lookup list. With no term, every active care
                // type is returned.
                return Ok(data.Select(a => new { ID = a.ID, Name = a.Title }).ToList());
            }
            catch (Exception)
            {
                return InternalServerError();
            }
        }

        [HttpGet]
        [Route("api/PatientVisitDiagnose/GetAll/{patientVisitID}")]
        public HttpResponseMessage GetAllPatientVisitDiagnose(DataSourceLoadOptions loadOptions, int patientVisitID)
        {

            // Only active diagnoses of this visit are listed, each shown by its diagnosis title.
            var visitDiagnoses = _db.PatientVisitDiagnoses.Where(r => !r.IsDeleted && r.PatientVisitID == patientVisitID);

            var data = visitDiagnoses.Select(r => new
            {
                ID = r.ID,
                Title = r.Diagnose.DiagnoseTitle
            }).ToList();
            return Request.CreateResponse(DataSourceLoader.Load(data, loadOptions));
        }


        [HttpPost]
        [Route("api/PatientVisitDiagnose/Post")]
        public IHttpActionResult PostPatientVisitDiagnose(PatientVisitDiagnoseCustom data)
        {
            try
            {
                var doctor = _db.Doctors.Where(r => !r.IsDeleted && r.DoctorUserId == _userId).FirstOrDefault();
                if (doctor != null)
                {
                    // A null DiagnoseID makes .Value throw, and the catch block returns the
                    // exception text instead of saving.
                    var record = new PatientVisitDiagnose
                    {
                        DiagnoseID = data.DiagnoseID.Value,
                        DoctorID = doctor.ID,
                        InsertionDate = DateTime.Now,
                        UserId = _userId,
                        PatientVisitID = data.PatientVisitID
                    };
                    // As with visit care, the same diagnosis can be recorded twice for one visit.
                    _db.PatientVisitDiagnoses.Add(record);
                    var result = _db.SaveChanges() > 0 ? "ok" : "Error";
                    return Ok(result);
                }
                else
                {
                    return Ok("NotAllowed");
                }
            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }

        [HttpGet]
        [Route("api/PatientVisitDiagnose/Delete/{id}")]
        public IHttpActionResult DeletePatientVisitDiagnose(int id)
        {
            // Already-deleted rows are skipped, so a repeated delete returns "Error".
            var record = _db.PatientVisitDiagnoses.Where(r => !r.IsDeleted && r.ID == id).FirstOrDefault();
            if (record != null)
            {
                record.DeletionDate = DateTime.Now;
                record.DeletionUserId = _userId;
                record.IsDeleted = true;
            }
            var result = _db.SaveChanges() > 0 ? "ok" : "Error";
            return Ok(result);
        }

        [HttpGet]
        [Route("api/PatientVisitDiagnose/Delete2/{PatientVisitID}/{DiagnoseID}")]
        public IHttpActionResult DeletePatientVisitDiagnose(int PatientVisitID, int DiagnoseID)
        {
            // This deletes by visit and diagnosis, flagging only the first active match.
            var record = _db.PatientVisitDiagnoses.Where(r => !r.IsDeleted && r.PatientVisitID == PatientVisitID && r.DiagnoseID == DiagnoseID).FirstOrDefault();
            if (record != null)
            {
                record.DeletionDate = DateTime.Now;
                record.DeletionUserId = _userId;
                record.IsDeleted = true;
            }
            var result = _db.SaveChanges() > 0 ? "ok" : "Error";
            return Ok(result);
        }

        [HttpGet]
        [Route("api/PatientVisitDiagnose/GetDiagnoses")]
        public IHttpActionResult GetDiagnoses(string term = "")
        {
            try
            {
                // Only diagnoses that are not deleted are offered, from any level of the tree.
                var data = _db.Diagnoses.Where(a => !a.IsDeleted);
                if (!string.IsNullOrEmpty(term))
                {
                    // Matching works as in GetHospitalCareTypes: a lowercased, trimmed title
                    // searched for the lowercased term.
                    data = data.Where(a => a.DiagnoseTitle.ToLower().Trim().Contains(term.ToLower())).AsQueryable();
                }
                return Ok(data.Select(a => new { ID = a.ID, Name = a.DiagnoseTitle }).ToList());
            }
            catch (Exception)
            {
                return InternalServerError();
            }
        }
    }
}
