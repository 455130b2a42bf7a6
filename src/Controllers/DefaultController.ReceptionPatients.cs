/*
 * Serves read-only GET endpoints for reception staff: a patient-visit grid, one patient's summary,
 * and a visit's medical records and attachments. The grid limits rows to the caller's hospital, or
 * shows every hospital when the caller has none. It then passes paging, sorting and filtering to
 * DevExtreme's DataSourceLoader. The other endpoints read from _db, shape rows into anonymous
 * objects and return them as JSON.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Mvc;
using Microsoft.AspNet.Identity;
using Re3ayaApp.Models;


namespace Re3ayaApp.Controllers
{
    public partial class DefaultController : ApiController
    {
        [HttpGet]
        [Route("api/ReceptionPatientManagement/BindAllReceptionPatient")]
        public HttpResponseMessage BindAllReceptionPatient(DataSourceLoadOptions loadOptions)
        {
            // First throws if no AspNetUsers row matches _userId, and a null HospitalId means the
            // user is not limited to one hospital.
            var HospitalId = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;
            // The query is left unexecuted so DataSourceLoader can apply loadOptions to it.
            // ResidanceData joins room and bed, so room "12" and bed "3" give "12 - 3"; if either
            // is missing it gives fixed Arabic text.
            var loadData = _db.vw_PatientVisit
                .Where(r => !HospitalId.HasValue || r.HospitalID == HospitalId)
                .Select(r => new
                {
                    r.DoctorID,
                    r.PatientID,
                    r.PatientNo,
                    r.HospitalID,
                    r.PatientVisitID,
                    r.FullName,
                    r.PatienInsertionDate,
                    r.BirthDate,
                    r.Age,
                    r.NationalID,
                    r.InsuranceNo,
                    r.Mobile1,
                    r.Mobile2,
                    r.Sex,
                    r.RegistrationDate,
                    r.IsVentilatorNeeded,
                    HospitalVisibility = HospitalId.HasValue ? "false" : "true",
                    VentilatorNeeded = r.IsVentilatorNeeded == true ? "نعم" : "لا",
                    r.HospitalName,
                    r.Diagnose,
                    r.BedNo,
                    r.RoomNo,
                    ResidanceData =
                        (!string.IsNullOrEmpty(r.RoomNo) && !string.IsNullOrEmpty(r.BedNo))
                            ? r.RoomNo + " - " + r.BedNo
                            : "قيد الانتظار",
                    RoomTitle = r.RoomTitle,
                    r.IsConfirmed,
                    r.IsRegisted,
                    r.DischargeDate,
                    LastState = r.LastPatientVisitMedicalRecordStateTitle,
                    ReasonTitle = r.ReasonTitle
                });

            return Request.CreateResponse(DataSourceLoader.Load(loadData, loadOptions));
        }
        [HttpGet]
        [Route("api/ReceptionPatientManagement/BindAllReceptionPatient/{id}")]
        public IHttpActionResult BindAllReceptionPatient(int id)
        {
            // The ID filter runs in the database, but AsEnumerable moves the projection into
            // memory so the C# method CalculateAge can be called. A missing birth date gives Age
            // 0, and an unknown id returns Ok with null.
            var patient = _db.Patients.Where(a => a.ID == id)
                .AsEnumerable().Select(a => new
                {
                    a.FullName,
                  Age= a.BirthDate.HasValue? CalculateAge(a.BirthDate.Value):0,
                    a.NationalID,
                    a.Mobile1,
                    a.Mobile2,
                    a.InsuranceNo
                }).FirstOrDefault();
            return Ok(patient);
        }

        public static int CalculateAge(DateTime dateOfBirth)
        {
            int age = 0;
            age = DateTime.Now.Year - dateOfBirth.Year;
            // With a year difference of 24 and a birthday in June, on a date in March this gives
            // 23. The calculation uses the server's local clock.
            if (dateOfBirth.Date > DateTime.Now.Date.AddYears(-age)) age--; // not yet had this year's birthday
            return age;
        }

        [HttpGet]
        [Route("api/PatientVisitMedicalRecord/GetPatientVisitMedicalRecord/{patientvisitId}")]
        public IHttpActionResult GetPatientVisitMedicalRecord(int patientvisitId)
        {
            // AsEnumerable lets the custom date format run in memory: day-month-year and a 12-hour
            // clock with an AM/PM designator. An unknown visit gives an empty list.
            var records = _db.vw_PatientVisitMedicalRecord.Where(r => r.PatientVisitID == patientvisitId)
                .AsEnumerable().Select(p => new
                {
                    p.ID,
                    p.PatientVisitID,
                    p.PatientState,
                    p.MedicalFileUrl,
                    p.MedicalDescription,
                    PateintInsertionDate=p.InsertionDate.ToString("dd-MM-yyyy hh:mm tt"),
                    p.OxygenLevel
                }).ToList();
            return Ok(records);
        }

        [HttpGet]
        [Route("api/PatientVisitAttachment/GetPatientVisitAttachment/{patientvisitId}")]
        public IHttpActionResult GetPatientVisitAttachment(int patientvisitId)
        {
            // View rows are returned as they are, without projection.
            var records = _db.vw_PatientVisitAttachment.Where(r => r.PatientVisitID == patientvisitId).ToList();
            return Ok(records);
        }
    }
}
