/*
 * Web API endpoints for patient intake, for moving patients through a residence (transfer)
 * request, and for discharge, plus lookup lists for dropdowns. Each write action changes entities
 * through the shared `_db` context and calls `SaveChanges` once. Only when at least one row was
 * written does it fire a notification through a new `NotificationManager` and record a
 * `PostDoctorActivity` entry tagged with the matching `ActivityTypeEnum`. The four residence
 * actions share one guard: they load the first non-deleted residence for the visit and refuse to
 * change one that is already canceled or confirmed. The lookup actions scope results to the
 * calling user's `HospitalId` when it is set.
 */
using DevExtreme.AspNet.Mvc;
using DevExtreme.AspNet.Data;
using Newtonsoft.Json;
using Re3ayaApp.Classes;
using Re3ayaApp.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;
using System.Web.Http.Results;
using System.Web.UI;
using System.Web.UI.WebControls;
using static Re3ayaApp.Models.Re3ayaDB;

namespace Re3ayaApp.Controllers
{
    public partial class DefaultController : ApiController
    {
        /// <summary>
        /// Registers a new patient with their first visit in one save. The visit carries its cares,
        /// diagnoses, one medical record and any attachments. Only a caller linked to a non-deleted
        /// doctor row may post. Results are reported as OK with a text body, not as HTTP error
        /// codes.
        /// </summary>
        [HttpPost]
        [Route("api/PatientManagement/Post")]
        public IHttpActionResult PostPatient(PatientCustom data)
        {

            // Callers without a doctor row get a 200 response carrying a refusal message, not a
            // 403, so clients must inspect the body.
            if (!_db.Doctors.Any(r => r.DoctorUserId == _userId && !r.IsDeleted))
            {
                return Ok("ليس لديك صلاحية اضافة انت لست طبيب");
            }

            // The doctor's ID is stamped on the visit and on every child row built below.
            int DoctorID = _db.Doctors.First(r => r.DoctorUserId == _userId && !r.IsDeleted).ID;

            // BirthDate stays null when the caller sends neither a date nor an age.
            DateTime? _BirthDate = null;
            if (!string.IsNullOrEmpty(data.BirthDate))
            {
                // The string must match day/month/year exactly, e.g. "05/03/1980" is 5 March 1980;
                // any other layout makes ParseExact throw a FormatException.
                _BirthDate = DateTime.ParseExact(
                                        data.BirthDate
                                        , "dd/MM/yyyy",
                                        CultureInfo.InvariantCulture);
            }

            // A supplied age overrides any parsed birth date. For example, Age 40 gives a birth
            // date exactly 40 years before the current moment, keeping today's month and day.
            if (data.Age != null)
            {
                _BirthDate = DateTime.Now.AddYears(-((int)data.Age));
            }

            // Child collections are attached to this object graph rather than saved separately, so
            // one SaveChanges inserts the patient, relatives, visit and its children together.
            Patient newPatient = new Patient()
            {
                BirthDate = _BirthDate,
                FullName = data.FullName,
                InsertionDate = DateTime.Now,
                InsuranceNo = data.InsuranceNo,
                IsDeleted = false,
                Mobile1 = data.Mobile1,
                Mobile2 = data.Mobile2,
                NationalID = data.NationalID,
                Sex = data.Sex,
                UserId = _userId


            };

            // OrderNo takes the relative's index in the request list, counting skipped entries.
            // With relatives [no type, type 2], the saved relative gets OrderNo 1, so gaps are
            // possible.
            for (int i = 0; i < data.Relatives.Count(); i++)
            {
                // Entries without a relative type are dropped silently instead of failing the
                // request.
                if (data.Relatives[i].RelativeTypeID != null)
                {
                    newPatient.PatientRelatives.Add(
                                                 new PatientRelative()
                                                 {
                                                     FullName = data.Relatives[i].FullName,
                                                     InsertionDate = DateTime.Now,
                                                     IsDeleted = false,
                                                     Mobile1 = data.Relatives[i].Mobile1,
                                                     Mobile2 = data.Relatives[i].Mobile2,
                                                     NationalID = data.Relatives[i].NationalID,
                                                     OrderNo = i,
                                                     RelativeTypeID = (int)data.Relatives[i].RelativeTypeID,
                                                     UserId = _userId

                                                 });
                }
            }

            // The visit is registered at the caller's doctor and at the hospital given in the
            // request; its discharge fields stay unset until DischargePatientVisit.
            PatientVisit newPatientVisit = new PatientVisit()
            {
                DoctorID = DoctorID,
                InsertionDate = DateTime.Now,
                HospitalID = data.HospitalID,
                UserId = _userId,
                RegistrationDate = DateTime.Now,
                IsVentilatorNeeded = data.IsVentilatorNeeded,
                IsDeleted = false,

            };


            // As with relatives, activity rows lacking a care type are skipped.
            for (int i = 0; i < data.Activity.Count; i++)
            {
                if (data.Activity[i].HospitalCareTypeID != null)
                {
                    newPatientVisit.PatientVisitCares.Add(
                                                new PatientVisitCare()
                                                {
                                                    UserId = _userId,
                                                    DoctorID = DoctorID,
                                                    HospitalCareTypeID = (int)data.Activity[i].HospitalCareTypeID,
                                                    InsertionDate = DateTime.Now,
                                                    IsDeleted = false

                                                });
                }


            }

            // Diagnosis rows without a DiagnoseID are skipped; the rest are cast to int and linked
            // to the visit.
            for (int i = 0; i < data.Diagnoses.Count; i++)
            {
                if (data.Diagnoses[i].DiagnoseID != null)
                {
                    newPatientVisit.PatientVisitDiagnoses.Add(
                                                 new PatientVisitDiagnose()
                                                 {
                                                     UserId = _userId,
                                                     DoctorID = DoctorID,
                                                     DiagnoseID = (int)data.Diagnoses[i].DiagnoseID,
                                                     InsertionDate = DateTime.Now,
                                                     IsDeleted = false

                                                 });
                }


            }

            // Exactly one medical record is created per intake, holding the oxygen level,
            // description, file URL and patient state from the request.
            newPatientVisit.PatientVisitMedicalRecords
                    .Add(
                            new PatientVisitMedicalRecord()
                            {
                                OxygenLevel = data.OxygenLevel,
                                DoctorID = DoctorID,
                                InsertionDate = DateTime.Now,
                                IsDeleted = false,
                                MedicalDescription = data.MedicalDescription,
                                MedicalFileUrl = data.MedicalFileUrl,
                                UserId = _userId,
                                PatientStateID = data.PatientStateID


                            }
                    );
            // A null or empty attachment list adds nothing. Every attachment reuses the medical
            // description as its own description.
            if (data.AttachFileUrl != null && data.AttachFileUrl.Count > 0)
            {
                foreach (var item in data.AttachFileUrl)
                {
                    newPatientVisit.PatientVisitAttachments
                        .Add(
                                new PatientVisitAttachment()
                                {
                                    DoctorID = DoctorID,
                                    InsertionDate = DateTime.Now,
                                    IsDeleted = false,
                                    AttachmentDescription = data.MedicalDescription,
                                    AttachmentFileUrl = item.File,
                                    UserId = _userId
                                }
                            );
                }
            }

            // The visit joins the patient's collection so EF fills in the patient foreign key on
            // insert.
            newPatient.PatientVisits.Add(newPatientVisit);

            _db.Patients.Add(newPatient);

            // The return value counts every inserted row across the whole graph, not just the
            // patient.
            int SaveEffectedRows = _db.SaveChanges();


            // Visit and record IDs are read only after the save, when EF has filled in the
            // generated keys.
            if (SaveEffectedRows > 0)
            {
                NotificationManager manager = new NotificationManager();
                // The notification is keyed by the visit ID, which is known only after the insert
                // above.
                manager.AddERPatientVisitFireNotification(newPatientVisit.ID);

                // LastOrDefault picks the one medical record added above, so its ID is the one
                // logged with the activity.
                PostDoctorActivity(new AspNetUserLogCustom()
                {
                    PatientVisitID = newPatientVisit.ID,
                    PatientVisitMedicalRecordID = newPatientVisit.PatientVisitMedicalRecords.AsEnumerable().LastOrDefault()
                                                                    .ID,
                    ActivityTypeEnum = ActivityTypeEnum.AddERPatientVisit

                });
                return Ok("ok");
            }

            // Reached only when SaveChanges reports zero rows; the response is still 200 OK, with
            // an error text.
            return Ok("Error");

        }


        /// <summary>
        /// Marks the visit's pending residence request as approved and stamps who approved it and
        /// when. A missing non-deleted residence gives 404. A canceled or confirmed one is left
        /// unchanged and answered with a message. The approval flag is not checked, so a second
        /// accept just refreshes the date and user.
        /// </summary>
        [HttpPost]
        [Route("api/PatientManagement/AcceptPatientVisitResidince")]
        public IHttpActionResult AcceptPatientVisitResidince(PatientVisitResidenceCustom patientVisitResidenceCustom)
        {
            // Matches by visit ID, not residence ID; if several non-deleted residences exist for
            // the visit, whichever the query returns first is the one changed.
            PatientVisitResidence patientVisitResidence = _db.PatientVisitResidences.FirstOrDefault(a => a.PatientVisitID == patientVisitResidenceCustom.PatientVisitID && !a.IsDeleted);
            if (patientVisitResidence == null) return NotFound();
            // Canceled and confirmed residences are final for all four residence actions.
            if (patientVisitResidence.IsCanceled || patientVisitResidence.IsConfirmed)
            {
                return Ok("تم الالغاء");
            }
            patientVisitResidence.IsApproved = true;
            patientVisitResidence.ApprovalDate = DateTime.Now;
            patientVisitResidence.ApprovalUserId = _userId;
            // ApprovalDate always changes, so a successful save writes at least one row.
            int SaveEffectedRows = _db.SaveChanges();

            if (SaveEffectedRows > 0)
            {
                NotificationManager manager = new NotificationManager();
                manager.AcceptTransferringPatientFireNotification(patientVisitResidence.PatientVisitID, patientVisitResidence.ID);
                PostDoctorActivity(new AspNetUserLogCustom()
                {
                    PatientVisitID = patientVisitResidence.PatientVisitID,
                    PatientVisitResidenceID = patientVisitResidence.ID,
                    ActivityTypeEnum = ActivityTypeEnum.AcceptTransferringPatient

                });
                return Ok("ok");
            }


            return Ok("Error");
        }

        /// <summary>
        /// Rejection both clears IsApproved and cancels the residence. Because of the shared guard,
        /// a rejected request can no longer be accepted, canceled again or confirmed.
        /// </summary>
        [HttpPost]
        [Route("api/PatientManagement/RejectPatientVisitResidince")]
        public IHttpActionResult RejectPatientVisitResidince(PatientVisitResidenceCustom patientVisitResidenceCustom)
        {
            PatientVisitResidence patientVisitResidence = _db.PatientVisitResidences.FirstOrDefault(a => a.PatientVisitID == patientVisitResidenceCustom.PatientVisitID && !a.IsDeleted);
            if (patientVisitResidence == null) return NotFound();
            if (patientVisitResidence.IsCanceled || patientVisitResidence.IsConfirmed)
            {
                return Ok("تم الالغاء");
            }
            // Approval fields are set as well as cancellation fields, recording the rejecting user
            // and time in both.
            patientVisitResidence.IsApproved = false;
            patientVisitResidence.ApprovalDate = DateTime.Now;
            patientVisitResidence.ApprovalUserId = _userId;
            patientVisitResidence.IsCanceled = true;
            patientVisitResidence.CancelationDate = DateTime.Now;
            patientVisitResidence.CancelationUserId = _userId;
            int SaveEffectedRows = _db.SaveChanges();

            if (SaveEffectedRows > 0)
            {
                NotificationManager manager = new NotificationManager();
                manager.RejectTransferringPatientFireNotification(patientVisitResidence.PatientVisitID, patientVisitResidence.ID);
                PostDoctorActivity(new AspNetUserLogCustom()
                {
                    PatientVisitID = patientVisitResidence.PatientVisitID,
                    PatientVisitResidenceID = patientVisitResidence.ID,
                    ActivityTypeEnum = ActivityTypeEnum.RejectTransferringPatient

                });
                return Ok("ok");
            }

            return Ok("Error");

        }


        /// <summary>
        /// Cancels the residence without touching approval fields, so an approved request keeps
        /// IsApproved true while becoming canceled.
        /// </summary>
        [HttpPost]
        [Route("api/PatientManagement/CancelPatientVisitResidince")]
        public IHttpActionResult CancelPatientVisitResidince(PatientVisitResidenceCustom patientVisitResidenceCustom)
        {
            PatientVisitResidence patientVisitResidence = _db.PatientVisitResidences.FirstOrDefault(a => a.PatientVisitID == patientVisitResidenceCustom.PatientVisitID && !a.IsDeleted);
            if (patientVisitResidence == null) return NotFound();
            if (patientVisitResidence.IsCanceled || patientVisitResidence.IsConfirmed)
            {
                return Ok("تم الالغاء");
            }
            patientVisitResidence.IsCanceled = true;
            patientVisitResidence.CancelationDate = DateTime.Now;
            patientVisitResidence.CancelationUserId = _userId;
            int SaveEffectedRows = _db.SaveChanges();


            if (SaveEffectedRows > 0)
            {
                NotificationManager manager = new NotificationManager();
                manager.CancelTransferringPatientFireNotification(patientVisitResidence.PatientVisitID, patientVisitResidence.ID);

                PostDoctorActivity(new AspNetUserLogCustom()
                {
                    PatientVisitID = patientVisitResidence.PatientVisitID,
                    PatientVisitResidenceID = patientVisitResidence.ID,
                    ActivityTypeEnum = ActivityTypeEnum.CancelTransferringPatient

                });

                return Ok("ok");
            }

            return Ok("Error");

        }


        /// <summary>
        /// Confirms the residence. This does not require IsApproved, only that the residence is
        /// neither canceled nor confirmed. Once confirmed, DischargePatientVisit treats the visit
        /// as an ICU stay.
        /// </summary>
        [HttpPost]
        [Route("api/PatientManagement/ConfirmPatientVisitResidince")]
        public IHttpActionResult ConfirmPatientVisitResidince(PatientVisitResidenceCustom patientVisitResidenceCustom)
        {
            PatientVisitResidence patientVisitResidence = _db.PatientVisitResidences.FirstOrDefault(a => a.PatientVisitID == patientVisitResidenceCustom.PatientVisitID && !a.IsDeleted);
            if (patientVisitResidence == null) return NotFound();
            if (patientVisitResidence.IsCanceled || patientVisitResidence.IsConfirmed)
            {
                return Ok("تم الالغاء");
            }
            patientVisitResidence.IsConfirmed = true;
            patientVisitResidence.ConfirmationDate = DateTime.Now;
            patientVisitResidence.ConfirmationUserId = _userId;
            int SaveEffectedRows = _db.SaveChanges();


            if (SaveEffectedRows > 0)
            {
                NotificationManager manager = new NotificationManager();
                manager.ConfirmTransferringPatientFireNotification(patientVisitResidence.PatientVisitID, patientVisitResidence.ID);
                PostDoctorActivity(new AspNetUserLogCustom()
                {
                    PatientVisitID = patientVisitResidence.PatientVisitID,
                    PatientVisitResidenceID = patientVisitResidence.ID,
                    ActivityTypeEnum = ActivityTypeEnum.ConfirmTransferringPatient

                });

                return Ok("ok");
            }

            return Ok("Error");

        }


        /// <summary>
        /// Returns ID/Text pairs of non-deleted outing reasons flagged for ICU use, filtered by a
        /// substring of the title.
        /// </summary>
        [HttpGet]
        [Route("api/PatientManagement/BindICUOutingReason")]
        public IHttpActionResult BindICUOutingReason(string term = "")
        {
            // With the default empty term, Contains matches every title, so the full allowed list
            // comes back; rows whose ICU flag is not true are left out.
            var list = _db.OutingReasons.Where(a => a.ReasonTitle.Contains(term)
            && !a.IsDeleted
            && a.ICUAllowed == true).Select(a => new { ID = a.ID, Text = a.ReasonTitle }).ToList();


            return Ok(list);


        }


        /// <summary>
        /// Same lookup as the ICU variant, but keeps reasons flagged for reception use.
        /// </summary>
        [HttpGet]
        [Route("api/PatientManagement/BindReceptionOutingReason")]
        public IHttpActionResult BindReceptionOutingReason(string term = "")
        {
            var list = _db.OutingReasons.Where(a => a.ReasonTitle.Contains(term)
            && !a.IsDeleted
            && a.ReceptionAllowed == true).Select(a => new { ID = a.ID, Text = a.ReasonTitle }).ToList();


            return Ok(list);


        }

        /// <summary>
        /// Sets the visit's discharge date and outing reason, then notifies and logs as an ICU
        /// outing or an ER outing. Which one depends on whether the visit holds a confirmed, active
        /// residence. The visit lookup does not filter on IsDeleted.
        /// </summary>
        [HttpPost]
        [Route("api/PatientManagement/DischargePatientVisit")]
        public IHttpActionResult DischargePatientVisit(RTcPatientVisit rTcPatientVisit)
        {
            // An unknown visit ID gives 404 before anything is changed.
            PatientVisit patientVisit = _db.PatientVisits.FirstOrDefault(a => a.ID == rTcPatientVisit.PatientVisitID);
            if (patientVisit == null) return NotFound();
            patientVisit.DischargeDate = DateTime.Now;
            patientVisit.OutingReasonID = rTcPatientVisit.OutingReasonID;
            int SaveEffectedRows = _db.SaveChanges();

            if (SaveEffectedRows > 0)
            {

                NotificationManager manager = new NotificationManager();

                // The residence collection is read after the save; a residence that is confirmed,
                // not canceled and not deleted marks the visit as an ICU stay.
                if (patientVisit.PatientVisitResidences.AsEnumerable().Any(x => x.IsConfirmed && !x.IsCanceled && !x.IsDeleted))
                {
                    // If more than one residence qualifies, the last one in the collection's
                    // enumeration order is used for the notification.
                    PatientVisitResidence icuPatientVisitResidence = patientVisit.PatientVisitResidences.AsEnumerable().LastOrDefault(x => x.IsConfirmed && !x.IsCanceled && !x.IsDeleted);
                    if (icuPatientVisitResidence != null)
                    {
                        manager.AssignICUPatientOutingFireNotification(patientVisit.ID, icuPatientVisitResidence.ID, rTcPatientVisit.OutingReasonID);
                        // The ICU log entry records the residence ID but not the outing reason.
                        PostDoctorActivity(new AspNetUserLogCustom()
                        {
                            PatientVisitID = patientVisit.ID,
                            PatientVisitResidenceID = icuPatientVisitResidence.ID,
                            ActivityTypeEnum = ActivityTypeEnum.AssignICUPatientOuting

                        });
                    }
                    else
                    {
                        manager.AssignERPatientOutingFireNotification(patientVisit.ID,rTcPatientVisit.OutingReasonID);
                        PostDoctorActivity(new AspNetUserLogCustom()
                        {
                            PatientVisitID = patientVisit.ID,
                            ActivityTypeEnum = ActivityTypeEnum.AssignICUPatientOuting

                        });
                    }


                }
                else
                {
                    // Visits with no qualifying residence are handled as ER outings, and the
                    // reason ID is passed both to the notification and as ParameterID in the log.
                    manager.AssignERPatientOutingFireNotification(patientVisit.ID, rTcPatientVisit.OutingReasonID);

                    PostDoctorActivity(new AspNetUserLogCustom()
                    {
                        PatientVisitID = patientVisit.ID,
                        ParameterID = rTcPatientVisit.OutingReasonID,
                        ActivityTypeEnum = ActivityTypeEnum.AssignERPatientOuting

                    });
                }



                return Ok("ok");
            }

            return Ok("Error");

        }

        /// <summary>
        /// Lists beds for the caller's hospital as ID/label pairs produced by the fn_GetHospitalBed
        /// database function. A user with no hospital gets an empty list.
        /// </summary>
        [HttpGet]
        [Route("api/PatientVisitResidence/GetHospitalBed")]
        public IHttpActionResult GetHospitalBed()
        {
            try
            {
                List<BindSelect> list = new List<BindSelect>();
                // First throws when the user row is missing; the catch below turns that, or any
                // query error, into a 500 response.
                AspNetUser aspNetUser = _db.AspNetUsers.First(r => r.Id == _userId);
                if (aspNetUser.HospitalId != null)
                {
                    // Labels are built as bed number, " - ", room number, e.g. bed "3" in room
                    // "12" gives "3 - 12".
                    list = _db.fn_GetHospitalBed(aspNetUser.HospitalId)
                        .Select(r => new BindSelect() { ID = r.HospitalBedID, Name = r.BedNo + " - " + r.RoomNo })
                        .ToList();
                }

                return Ok(list);
            }
            catch (Exception)
            {
                return InternalServerError();
            }
        }

        /// <summary>
        /// Lists ventilators as ID/label pairs. Users tied to a hospital get rows from
        /// fn_GetHospitalVentilator labelled by serial number only.
        /// </summary>
        [HttpGet]
        [Route("api/PatientVisitResidence/GetHospitalVentilator")]
        public IHttpActionResult GetHospitalVentilator()
        {
            try
            {
                List<BindSelect> list = new List<BindSelect>();
                AspNetUser aspNetUser = _db.AspNetUsers.First(r => r.Id == _userId);
                if (aspNetUser.HospitalId != null)
                {
                    list = _db.fn_GetHospitalVentilator(aspNetUser.HospitalId)
                        .Select(r => new BindSelect() { ID = r.HospitalVentilatorID, Name = r.VentilatorSerialNo })
                        .ToList();
                }

                else
                {
                    // Users without a hospital see every non-deleted ventilator, labelled by
                    // ventilator number and serial number separated by a space.
                    list = _db.HospitalVentilators.Where(r => !r.IsDeleted)
                        .Select(r => new BindSelect() { ID = r.ID, Name = r.VentilatorNo + " " + r.VentilatorSerialNo })
                        .ToList();
                }

                return Ok(list);
            }
            catch (Exception)
            {
                return InternalServerError();
            }
        }


        /// <summary>
        /// Like GetHospitalVentilator, but also adds the ventilator whose ID is passed in, so a
        /// ventilator already assigned to the patient can appear alongside the hospital's list.
        /// </summary>
        [HttpGet]
        [Route("api/PatientVisitResidence/GetPatientVentilator/{id?}")]
        public IHttpActionResult GetPatientVentilator(int? id,string term = "")
        {
            try
            {
                List<BindSelect> list = new List<BindSelect>();
                AspNetUser aspNetUser = _db.AspNetUsers.First(r => r.Id == _userId);
                if (aspNetUser.HospitalId != null)
                {
                    // A null id matches no row, so nothing is appended and the plain hospital list
                    // is returned.
                    HospitalVentilator hospitalVentilator = _db.HospitalVentilators.
                        FirstOrDefault(r => r.ID == id);
                    // Items from the function use the HospitalVentilatorID column as their ID,
                    // while the appended item uses the HospitalVentilators row ID.
                    list = _db.fn_GetHospitalVentilator(aspNetUser.HospitalId)
                        .Select(r => new BindSelect() { ID = r.HospitalVentilatorID, Name = r.VentilatorSerialNo })
                        .ToList();
                    // The appended item is added after the function results without a duplicate
                    // check, so it can appear twice if the function also returns it.
                    if(hospitalVentilator!=null)
                    {
                        list.Add(new BindSelect() { ID = hospitalVentilator.ID, Name = hospitalVentilator.VentilatorSerialNo });
                    }
                }

                else
                {
                    // Without a hospital the id is ignored and all non-deleted ventilators are
                    // returned with the number-plus-serial label.
                    list = _db.HospitalVentilators.Where(r => !r.IsDeleted)
                        .Select(r => new BindSelect() { ID = r.ID, Name = r.VentilatorNo + " " + r.VentilatorSerialNo })
                        .ToList();
                }

                return Ok(list);
            }
            catch (Exception)
            {
                // Any exception, including a missing user row, is reported as a 500 with no body.
                return InternalServerError();
            }
        }


    }
}
