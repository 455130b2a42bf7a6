/*
 * Web API endpoints that return patient-visit lists and lookups for the signed-in user. Each list
 * endpoint reads the HospitalId of the AspNetUsers row matching _userId, then builds an ordered
 * query over vw_PatientVisit that is scoped to that hospital, or left unscoped when HospitalId is
 * null. The routes without "New" pass the query to DevExtreme's DataSourceLoader so the client's
 * grid options shape the response. Each "New" route takes index and searchkey but never reads
 * them, and returns its whole query. The remaining endpoints return diagnoses, care types, entry
 * states, one visit, or a visit's contact numbers.
 */
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Mvc;
using Microsoft.AspNet.Identity;
using Newtonsoft.Json;
using Re3ayaApp.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace Re3ayaApp.Controllers
{
    public partial class DefaultController : ApiController
    {

        #region PatientVisitDiagnose

        /// <summary>
        /// Returns the rows of fn_GetDiagnoseWithPatientVisit for the visit. ToList runs the
        /// function before Ok wraps the result.
        /// </summary>
        [HttpGet]
        [Route("api/PatientVisitDiagnose/GetPatientVisitDiagnose/{patientvisitId}")]
        public IHttpActionResult GetPatientVisitDiagnose(int patientvisitId)
        {
            var result = _db.fn_GetDiagnoseWithPatientVisit(patientvisitId).ToList();
            return Ok(result);
        }

        #endregion
        #region PatientVisitHospitalCare

        /// <summary>
        /// Same shape as GetPatientVisitDiagnose, reading fn_GetHospitalCareTypeWithPatientVisit
        /// instead.
        /// </summary>
        [HttpGet]
        [Route("api/PatientVisitCare/GetPatientVisitCare/{patientvisitId}")]
        public IHttpActionResult GetPatientVisitCare(int patientvisitId)
        {
            var result = _db.fn_GetHospitalCareTypeWithPatientVisit(patientvisitId).ToList();
            return Ok(result);
        }
        #endregion
        #region ReceptionPatientController

        /// <summary>
        /// Reception list: visits with no DischargeDate and IsConfirmed false, newest
        /// PatientVisitID first.
        /// </summary>
        [HttpGet]
        [Route("api/Patient/GetReceptionPatient")]
        public HttpResponseMessage GetReceptionPatient(DataSourceLoadOptions loadOptions)
        {
            // First throws if no AspNetUsers row matches _userId. A null HospitalId takes the else
            // branch, which lists such visits for every hospital.
            var _HospitalID = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
            IQueryable<vw_PatientVisit> result;
            if (_HospitalID != null)
                result = _db.vw_PatientVisit.Where(r => r.DischargeDate == null && r.HospitalID == _HospitalID && r.IsConfirmed == false).OrderByDescending(r => r.PatientVisitID);
            else
                result = _db.vw_PatientVisit.Where(r => r.DischargeDate == null && r.IsConfirmed == false).OrderByDescending(r => r.PatientVisitID);
            // result is still an IQueryable, so DataSourceLoader.Load can fold the paging, sorting
            // and filtering in loadOptions into the database query.
            return Request.CreateResponse(DataSourceLoader.Load(result, loadOptions));

        }
        /// <summary>
        /// Same filter and order as GetReceptionPatient, but the query is returned unpaged.
        /// </summary>
        [HttpGet]
        [Route("api/Patient/GetReceptionPatientNew/{index}/{searchkey}")]
        public IHttpActionResult GetReceptionPatientNew(int index, string searchkey)
        {
            var _HospitalID = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
            IQueryable<vw_PatientVisit> result;
            if (_HospitalID != null)
                result = _db.vw_PatientVisit.Where(r => r.DischargeDate == null && r.HospitalID == _HospitalID && r.IsConfirmed == false).OrderByDescending(r => r.PatientVisitID);
            else
                result = _db.vw_PatientVisit.Where(r => r.DischargeDate == null && r.IsConfirmed == false).OrderByDescending(r => r.PatientVisitID);
            // The IQueryable is not materialized here and is only enumerated when the response is
            // serialized.
            return Ok(result);
        }
        #endregion
        #region HospitalPatientController

        /// <summary>
        /// Open visits with no LastPatientVisitResidenceID, newest PatientVisitInsertionDate first.
        /// </summary>
        [HttpGet]
        [Route("api/Patient/GetHospitalPatient")]
        public HttpResponseMessage GetHospitalPatient(DataSourceLoadOptions loadOptions)
        {

            var _HospitalID = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
            IQueryable<vw_PatientVisit> result;
            if (_HospitalID != null)
                result = _db.vw_PatientVisit.Where(r => r.DischargeDate == null && r.HospitalID == _HospitalID && r.LastPatientVisitResidenceID == null).OrderByDescending(r => r.PatientVisitInsertionDate);
            else
                result = _db.vw_PatientVisit.Where(r => r.DischargeDate == null && r.LastPatientVisitResidenceID == null).OrderByDescending(r => r.PatientVisitInsertionDate);
            return Request.CreateResponse(DataSourceLoader.Load(result, loadOptions));
        }
        /// <summary>
        /// Same filter as GetHospitalPatient, but ordered by PatientVisitID rather than insertion
        /// date, so the two routes can order rows differently.
        /// </summary>
        [HttpGet]
        [Route("api/Patient/GetHospitalPatientNew/{index}/{searchkey}")]
        public IHttpActionResult GetHospitalPatientNew(int index, string searchkey)
        {
            var _HospitalID = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
            IQueryable<vw_PatientVisit> result;
            if (_HospitalID != null)
                result = _db.vw_PatientVisit.Where(r => r.DischargeDate == null && r.HospitalID == _HospitalID && r.LastPatientVisitResidenceID == null).OrderByDescending(r => r.PatientVisitID);
            else
                result = _db.vw_PatientVisit.Where(r => r.DischargeDate == null && r.LastPatientVisitResidenceID == null).OrderByDescending(r => r.PatientVisitID);
            return Ok(result);
        }
        #endregion
        #region OtherHospitalPatientController

        /// <summary>
        /// Mirror of GetHospitalPatient that keeps visits whose HospitalID differs from the user's.
        /// With no user hospital it returns the same rows as GetHospitalPatient.
        /// </summary>
        [HttpGet]
        [Route("api/Patient/GetOtherHospitalPatient")]
        public HttpResponseMessage GetOtherHospitalPatient(DataSourceLoadOptions loadOptions)
        {

            // AsEnumerable moves the match into memory over all users and keeps the last match. If
            // none matches, LastOrDefault yields null and reading HospitalId throws
            // NullReferenceException.
            var _HospitalID = _db.AspNetUsers.AsEnumerable().LastOrDefault(r => r.Id == _userId).HospitalId;
            IQueryable<vw_PatientVisit> result;
            if (_HospitalID != null)
                result = _db.vw_PatientVisit.Where(r => r.DischargeDate == null && r.HospitalID != _HospitalID.Value && r.LastPatientVisitResidenceID == null).OrderByDescending(r => r.PatientVisitInsertionDate);
            else
                result = _db.vw_PatientVisit.Where(r => r.DischargeDate == null && r.LastPatientVisitResidenceID == null).OrderByDescending(r => r.PatientVisitInsertionDate);
            return Request.CreateResponse(DataSourceLoader.Load(result, loadOptions));
        }
        /// <summary>
        /// Same query as GetOtherHospitalPatient, including its insertion-date order.
        /// </summary>
        [HttpGet]
        [Route("api/Patient/GetOtherHospitalPatientNew/{index}/{searchkey}")]
        public IHttpActionResult GetOtherHospitalPatientNew(int index, string searchkey)
        {
            var _HospitalID = _db.AspNetUsers.AsEnumerable().LastOrDefault(r => r.Id == _userId).HospitalId;
            IQueryable<vw_PatientVisit> result;
            if (_HospitalID != null)
                result = _db.vw_PatientVisit.Where(r => r.DischargeDate == null && r.HospitalID != _HospitalID.Value && r.LastPatientVisitResidenceID == null).OrderByDescending(r => r.PatientVisitInsertionDate);
            else
                result = _db.vw_PatientVisit.Where(r => r.DischargeDate == null && r.LastPatientVisitResidenceID == null).OrderByDescending(r => r.PatientVisitInsertionDate);
            return Ok(result);
        }
        #endregion
        #region ICU-HospitalPatientController

        /// <summary>
        /// Visits with a residence record: with a user hospital, those whose
        /// LastPatientVisitResidenceHospitalID equals it; otherwise any with a
        /// LastPatientVisitResidenceID. Newest residence insertion time comes first. This list
        /// excludes no rows of the user's own visits, so it complements GetHospitalPatient, which
        /// needs LastPatientVisitResidenceID null.
        /// </summary>
        [HttpGet]
        [Route("api/Patient/GetICUHospitalPatient")]
        public HttpResponseMessage GetICUHospitalPatient(DataSourceLoadOptions loadOptions)
        {

            var _HospitalID = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
            IQueryable<vw_PatientVisit> result;
            if (_HospitalID != null)
                result = _db.vw_PatientVisit.Where(r => r.DischargeDate == null && r.LastPatientVisitResidenceHospitalID == _HospitalID).OrderByDescending(r => r.LastPatientVisitResidenceInsertionTime);
            else
                result = _db.vw_PatientVisit.Where(r => r.DischargeDate == null && r.LastPatientVisitResidenceID != null).OrderByDescending(r => r.LastPatientVisitResidenceInsertionTime);
            return Request.CreateResponse(DataSourceLoader.Load(result, loadOptions));
        }
        /// <summary>
        /// Same query as GetICUHospitalPatient.
        /// </summary>
        [HttpGet]
        [Route("api/Patient/GetICUHospitalPatientNew/{index}/{searchkey}")]
        public IHttpActionResult GetICUHospitalPatientNew(int index, string searchkey)
        {
            var _HospitalID = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
            IQueryable<vw_PatientVisit> result;
            if (_HospitalID != null)
                result = _db.vw_PatientVisit.Where(r => r.DischargeDate == null && r.LastPatientVisitResidenceHospitalID == _HospitalID).OrderByDescending(r => r.LastPatientVisitResidenceInsertionTime);
            else
                result = _db.vw_PatientVisit.Where(r => r.DischargeDate == null && r.LastPatientVisitResidenceID != null).OrderByDescending(r => r.LastPatientVisitResidenceInsertionTime);
            return Ok(result);
        }
        #endregion


        /// <summary>
        /// Lists IsEntryOnly states as BindSelect ID/Name pairs for a select control, optionally
        /// narrowed by term.
        /// </summary>
        [HttpGet]
        [Route("api/PatientVisitMedicalRecord/GetPatientEntryStates")]
        public IHttpActionResult GetPatientEntryStates(string term = "")
        {
            try
            {
               

                IQueryable<PatientState> result = _db.PatientStates.Where(r => r.IsEntryOnly).AsQueryable();
                // Only the title is trimmed; term is lowercased but not trimmed. Example: term
                // "Sta" becomes "sta" and matches title " Stable " via "stable", while " sta"
                // would not.
                if (!string.IsNullOrEmpty(term))
                    result = result.Where(a => a.Title.ToLower().Trim().Contains(term.ToLower())).AsQueryable();
                return Ok(result.Select(a => new BindSelect
                {
                    ID = a.ID,
                    Name = a.Title
                }).ToList());

            }
            catch (Exception)
            {
                // Any exception becomes a bare 500 with no message.
                return InternalServerError();
            }
        }


        /// <summary>
        /// FirstOrDefault gives null for an unknown id, and Ok(null) still answers 200 with an
        /// empty body instead of NotFound.
        /// </summary>
        [HttpGet]
        [Route("api/PatientManagement/GetPatientVisitInfo/{id}")]
        public IHttpActionResult GetPatientVisitInfo(int id)
        {
            var visit = _db.vw_PatientVisit.FirstOrDefault(a => a.PatientVisitID == id);
            return Ok(visit);
        }

        #region  PatientContact

        /// <summary>
        /// Builds the contact list for a visit: the patient first, if they have a mobile, then each
        /// relative not marked IsDeleted.
        /// </summary>
        [HttpGet]
        [Route("api/PatientContact/GetPatientContacts/{id}")]
        public IHttpActionResult GetPatientContacts(int id)
        {
            List<RTcPatientVisitContact> result = new List<RTcPatientVisitContact>();

            // id is a PatientVisit ID, not a Patient ID. A missing visit and a visit without a
            // patient both give 404.
            var patient = _db.PatientVisits.FirstOrDefault(r => r.ID == id)?.Patient;
            if (patient == null) return NotFound();
            // The patient entry is skipped only when both mobiles are null. Relatives are added
            // whatever their mobiles, so a relative can appear with an empty Mobile.
            if (patient.Mobile1 != null || patient.Mobile2 != null)
            {
                // Mobiles are joined with " / ". Example: Mobile1 "0100" and Mobile2 "0111" give
                // "0100 / 0111", and Mobile2 alone gives " / 0111" with a leading separator.
                RTcPatientVisitContact patientContact = new RTcPatientVisitContact
                {
                    FullName = "( المريض ) " + patient.FullName,
                    Mobile = (patient.Mobile1 == null ? "" : patient.Mobile1) + (patient.Mobile2 == null ? "" : " / " + patient.Mobile2),

                };
                result.Add(patientContact);
            }
            // Each relative's label is its RelativeType title in parentheses followed by its name.
            // A null FullName leaves just the parenthesized type.
            var relatives = patient.PatientRelatives.Where(a => !a.IsDeleted).Select(a => new RTcPatientVisitContact
            {
                FullName = "( " + a.RelativeType.Title + " ) " + (a.FullName == null ? "" : a.FullName),
                Mobile = (a.Mobile1 == null ? "" : a.Mobile1) + (a.Mobile2 == null ? "" : " / " + a.Mobile2),
            }).ToList();
            result.AddRange(relatives);
            return Ok(result);

        }
        #endregion
    }
}
