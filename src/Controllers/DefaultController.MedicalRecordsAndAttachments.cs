/*
 * Web API actions that save doctors' medical notes and file attachments against a patient visit,
 * list and soft-delete those notes, serve filtered lookup lists of patient states and roles, and
 * create or update user accounts. The post actions first resolve the caller to a non-deleted
 * Doctor through the shared _userId and _db fields. Only after SaveChanges writes rows do they
 * raise a notification and log the activity through PostDoctorActivity, choosing ICU or ER
 * activity types by whether the visit has a confirmed, uncancelled, undeleted residence. The post
 * and delete actions mostly report their outcome as a 200 response carrying a status string rather
 * than an HTTP error code.
 */
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Mvc;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Re3ayaApp.Classes;
using Re3ayaApp.Models;
using System;
using System.Data;
using System.Data.Entity.Validation;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace Re3ayaApp.Controllers
{
    public partial class DefaultController : ApiController
    {
        #region PatientVisitMedicalRecord Controllers

        [HttpPost, Route("api/PatientVisitMedicalRecord/Post")]
        public IHttpActionResult PostPatientVisitMedicalRecord(PatientVisitMedicalRecordCustom data)
        {
            // Any exception is caught and its message, plus any inner exception message, is
            // returned as a 200 body, so callers must inspect the text rather than the status
            // code.
            try
            {
                // Only callers with a non-deleted Doctor row may add records; anyone else gets
                // "NotAllowed" and nothing is saved.
                Doctor doctor = _db.Doctors.FirstOrDefault(r => !r.IsDeleted && r.DoctorUserId == _userId);
                if (doctor != null)
                {
                    // DoctorID, UserId and InsertionDate come from the server side (the looked-up
                    // doctor, the caller and the server clock), not from the payload.
                    var record =
                      new PatientVisitMedicalRecord
                      {
                          OxygenLevel = data.OxygenLevel,
                          PatientStateID = data.PatientStateID,
                          DoctorID = doctor.ID,
                          MedicalDescription = data.MedicalDescription,
                          MedicalFileUrl = data.MedicalFileUrl,
                          InsertionDate = DateTime.Now,
                          UserId = _userId,
                          PatientVisitID = data.PatientVisitID
                      };
                    _db.PatientVisitMedicalRecords.Add(record);
                    // SaveChanges fills in record.ID, which the notification and activity log
                    // below need, so both must come after this call.
                    int result = _db.SaveChanges();
                    if (result > 0)
                    {
                        NotificationManager notificationManager = new NotificationManager();

                        // AsEnumerable loads every residence row into memory before this filter
                        // runs, so the check is done client-side.
                        if (_db.PatientVisitResidences.AsEnumerable().Any(r => r.PatientVisitID == data.PatientVisitID && r.IsConfirmed && !r.IsCanceled && !r.IsDeleted))

                        {

                            // Takes the last match in the order the rows are enumerated; no
                            // ordering is applied before it.
                            PatientVisitResidence patientVisitResidence = _db.PatientVisitResidences.AsEnumerable().LastOrDefault(r => r.PatientVisitID == data.PatientVisitID && r.IsConfirmed && !r.IsCanceled && !r.IsDeleted);
                            if (patientVisitResidence != null)
                            {
                                // A visit with a confirmed residence is treated as an ICU case,
                                // and the log entry also carries the residence ID.
                                notificationManager.AddICUPatientRecordFireNotification(record.PatientVisitID, record.ID);
                                PostDoctorActivity(new AspNetUserLogCustom
                                {
                                    PatientVisitID = record.PatientVisitID, // لطباعة تنبيهات للعيادات
                                    PatientVisitMedicalRecordID = record.ID,// لطباعة تنبيهات للعيادات

                                    PatientVisitResidenceID = patientVisitResidence.ID,// لطباعة تقرير رايح جاي
                                    ActivityTypeEnum = ActivityTypeEnum.AddICUPatientRecord
                                });


                            }
                            else
                            {


                                notificationManager.AddERPatientRecordFireNotification(record.PatientVisitID, record.ID);

                                PostDoctorActivity(new AspNetUserLogCustom
                                {
                                    PatientVisitID = record.PatientVisitID,
                                    PatientVisitMedicalRecordID = record.ID,// لطباعة تنبيهات للعيادات
                                    ActivityTypeEnum = ActivityTypeEnum.AddERPatientRecord
                                });
                            }

                        }
                        else
                        {
                            // With no confirmed, uncancelled, undeleted residence, the new record
                            // is treated as an ER record.
                            notificationManager.AddERPatientRecordFireNotification(record.PatientVisitID, record.ID);
                            PostDoctorActivity(new AspNetUserLogCustom
                            {
                                PatientVisitID = record.PatientVisitID,
                                PatientVisitMedicalRecordID = record.ID,// لطباعة تنبيهات للعيادات
                                ActivityTypeEnum = ActivityTypeEnum.AddERPatientRecord
                            });
                        }




                        return Ok("ok");
                    }
                    return Ok("Error");
                }
                return Ok("NotAllowed");


            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }
        /// <summary>
        /// Filters out soft-deleted notes and projects only the grid columns; ToList materializes
        /// them so DataSourceLoader applies the client's paging, sorting and filtering in memory.
        /// </summary>
        [HttpGet, Route("api/PatientVisitMedicalRecord/GetAll/{patientVisitID}")]
        public HttpResponseMessage GetAllPatientVisitMedicalRecords(DataSourceLoadOptions loadOptions
            , int patientVisitID)
        {

            var records = _db.PatientVisitMedicalRecords.Where(r => !r.IsDeleted && r.PatientVisitID == patientVisitID)
                .Select(r => new
                {
                    ID = r.ID,
                    r.PatientState.Title,
                    MedicalDescription = r.MedicalDescription,
                    r.MedicalFileUrl
                }).ToList();
            return Request.CreateResponse(DataSourceLoader.Load(records, loadOptions));
        }
        /// <summary>
        /// A deleted or unknown ID gives a 404 rather than an empty URL.
        /// </summary>
        [HttpGet, Route("api/PatientVisitMedicalRecord/GetFileUrlPatientVisitMedicalRecords/{id}")]
        public IHttpActionResult GetFileUrlPatientVisitMedicalRecords(int id)
        {
            var record = _db.PatientVisitMedicalRecords.FirstOrDefault(r => !r.IsDeleted && r.ID == id);
            if (record == null) return NotFound();

            return Ok(record.MedicalFileUrl);

        }

        /// <summary>
        /// Deletion is soft and is reached through GET: the row stays in the table with its
        /// deletion flag, time and user set.
        /// </summary>
        [HttpGet, Route("api/PatientVisitMedicalRecord/Delete/{id}")]
        public IHttpActionResult DeletePatientVisitMedicalRecord(int id)
        {
            var record = _db.PatientVisitMedicalRecords.FirstOrDefault(r => !r.IsDeleted && r.ID == id);

            if (record != null)
            {
                record.DeletionDate = DateTime.Now;
                record.DeletionUserId = _userId;
                record.IsDeleted = true;
            }
            // SaveChanges runs even when no record was found, in which case it writes zero rows
            // and the action answers "Error"; a second delete of the same ID answers the same way.
            var result = _db.SaveChanges();
            return Ok(result > 0 ? "ok" : "Error");
        }


        /// <summary>
        /// States flagged IsEntryOnly are excluded from this list.
        /// </summary>
        [HttpGet, Route("api/PatientVisitMedicalRecord/GetPatientStates")]
        public IHttpActionResult GetPatientStates(string term = "")
        {
            try
            {

                IQueryable<PatientState> query = _db.PatientStates.Where(r => !r.IsEntryOnly).AsQueryable();
                if (!string.IsNullOrEmpty(term))
                {
                    // Matching is a case-insensitive substring test on the trimmed title; the term
                    // itself is lowered but not trimmed, so a term of "sta" matches a title "
                    // Stable ", while " sta" does not.
                    query = query.Where(a => a.Title.ToLower().Trim().Contains(term.ToLower())).AsQueryable();

                }

                return Ok(query.Select(a => new
                {
                    ID = a.ID,
                    Name = a.Title
                }).ToList());
            }
            catch (Exception)
            {

                // Any failure yields a bare 500 with no detail, unlike the post actions.
                return InternalServerError();
            }

        }
        #endregion

        #region PatientVisitAttachment Controllers
        /// <summary>
        /// Uses the same payload type as the medical-record post, but reads only PatientVisitID,
        /// MedicalDescription and the AttachFileUrl list.
        /// </summary>
        [HttpPost, Route("api/PatientVisitAttachment/Post")]
        public IHttpActionResult PostPatientVisitAttachment(PatientVisitMedicalRecordCustom data)
        {
            try
            {
                Doctor doctor = _db.Doctors.FirstOrDefault(r => !r.IsDeleted && r.DoctorUserId == _userId);
                if (doctor != null)
                {
                    // A null or empty file list saves nothing and returns the fixed message string
                    // below instead.
                    if (data.AttachFileUrl != null && data.AttachFileUrl.Count > 0)
                    {
                        foreach (var item in data.AttachFileUrl)
                        {
                            // One attachment row is added per uploaded file, all sharing the same
                            // description text.
                            var record =
                            new PatientVisitAttachment
                            {
                                DoctorID = doctor.ID,
                                AttachmentDescription = data.MedicalDescription,
                                AttachmentFileUrl = item.File,
                                InsertionDate = DateTime.Now,
                                UserId = _userId,
                                PatientVisitID = data.PatientVisitID
                            };
                            _db.PatientVisitAttachments.Add(record);
                        }


                        // One SaveChanges commits all the attachments together, so result equals
                        // the number of files, for example 3 for three files.
                        int result = _db.SaveChanges();
                        if (result > 0)
                        {

                            NotificationManager notificationManager = new NotificationManager();

                            // This notification is raised as an ER attachment whichever branch
                            // follows.
                            notificationManager.AddERPatientAttachmentFireNotification(data.PatientVisitID);

                            // This Any runs as a database query, while the LastOrDefault below
                            // loads the residence rows into memory.
                            if (_db.PatientVisitResidences.Any(r => r.PatientVisitID == data.PatientVisitID && r.IsConfirmed && !r.IsDeleted && !r.IsCanceled))
                            {
                                PatientVisitResidence patientVisitResidence = _db.PatientVisitResidences.AsEnumerable().LastOrDefault(r => r.PatientVisitID == data.PatientVisitID && r.IsConfirmed && !r.IsDeleted && !r.IsCanceled);
                                if (patientVisitResidence != null)
                                {
                                    PostDoctorActivity(new AspNetUserLogCustom
                                    {
                                        PatientVisitID = data.PatientVisitID, // لطباعة تنبيهات للعيادات

                                        PatientVisitResidenceID = patientVisitResidence.ID,// لطباعة تقرير رايح جاي
                                        ActivityTypeEnum = ActivityTypeEnum.AddICUPatientAttachment
                                    });


                                }
                                else
                                {

                                    // Without a residence ID this entry is still logged with the
                                    // ICU attachment type.
                                    PostDoctorActivity(new AspNetUserLogCustom
                                    {
                                        PatientVisitID = data.PatientVisitID,
                                        ActivityTypeEnum = ActivityTypeEnum.AddICUPatientAttachment
                                    });
                                }

                            }
                            else
                            {
                                // No confirmed residence means the attachment is logged as an ER
                                // activity.
                                PostDoctorActivity(new AspNetUserLogCustom
                                {
                                    PatientVisitID = data.PatientVisitID,
                                    ActivityTypeEnum = ActivityTypeEnum.AddERPatientAttachment
                                });
                            }




                            return Ok("ok");
                        }
                        return Ok("Error");
                    }
                    return Ok("برجاء رفع ملف");
                }
                return Ok("NotAllowed");


            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }



        #endregion

        #region UserManagment Controllers
        /// <summary>
        /// Both ID and Name carry the role name, because PostUser receives the chosen role as
        /// RoleID and uses it as a role name.
        /// </summary>
        [HttpGet, Route("api/UserManagment/GetRoles")]
        public IHttpActionResult GetRoles(string term = "")
        {
            try
            {

                IQueryable<AspNetRole> query = _db.AspNetRoles.AsQueryable();
                if (!string.IsNullOrEmpty(term))
                {
                    query = query.Where(a => a.Name.ToLower().Trim().Contains(term.ToLower())).AsQueryable();

                }

                return Ok(query.Select(a => new
                {
                    ID = a.Name,
                    Name = a.Name
                }).ToList());
            }
            catch (Exception)
            {

                return InternalServerError();
            }

        }
        /// <summary>
        /// ID "0" selects account creation; any other value is taken as the ID of an existing user
        /// to update.
        /// </summary>
        [HttpPost, Route("api/UserManagment/Post")]
        public IHttpActionResult PostUser(UserManagmentCustom data)
        {
            try
            {
                if (data.ID == "0")
                {
                    var result = 0;
                    ApplicationUserManager userManager = HttpContext.Current.GetOwinContext().GetUserManager<ApplicationUserManager>();
                    ApplicationSignInManager signInManager = HttpContext.Current.GetOwinContext().Get<ApplicationSignInManager>();
                    // New accounts are marked approved at once.
                    var user = new ApplicationUser { UserName = data.UserName, Email = data.Email, IsApproved = true };
                    // The user manager validates and stores the account and password; on failure
                    // only the first error text is returned.
                    var createResult = userManager.Create(user, data.Password);
                    if (createResult.Succeeded)
                    {
                        // The extra profile fields are set on the user entity read back through
                        // _db and are written by the SaveChanges below.
                        var aspNetUser = _db.AspNetUsers.Find(user.Id);
                        aspNetUser.UserFullName = data.UserFullName;
                        aspNetUser.NationalID = data.NationalID;
                        aspNetUser.Mobile2 = data.Mobile2;
                        aspNetUser.Mobile1 = data.Mobile1;
                        aspNetUser.JobTitle = data.JobTitle;
                        aspNetUser.ImageProfileUrl = data.ImageProfileUrl;
                        aspNetUser.HospitalId = data.HospitalId;
                        // The role is assigned through the user manager straight away, before this
                        // controller's SaveChanges.
                        userManager.AddToRole(user.Id, data.RoleID);

                        // Only these two role names also get a Doctor row, which lets the new user
                        // pass the doctor lookup in the post actions; the row's UserId is the
                        // creating user.
                        if (data.RoleID == "ICU Doctor" || data.RoleID == "ER Doctor")
                        {
                            var newDoctor = new Doctor
                            {
                                InsertionDate = DateTime.Now,
                                IsDeleted = false,
                                DoctorUserId = user.Id,
                                UserId = _userId
                            };
                            _db.Doctors.Add(newDoctor);

                        }

                        // result counts the profile update plus any doctor row, so it is 2 for a
                        // new doctor whose profile fields changed.
                        result = _db.SaveChanges();


                    }
                    else
                    {
                        return Ok(createResult.Errors.FirstOrDefault());
                    }
                    return Ok(result > 0 ? "ok" : "Error");

                }
                else
                {
                    // An unknown ID returns 404; password, user name, email and role are not
                    // changed on this path.
                    AspNetUser aspNetUser = _db.AspNetUsers.FirstOrDefault(r => r.Id == data.ID);
                    if (aspNetUser == null) return NotFound();
                    aspNetUser.HospitalId = data.HospitalId;
                    aspNetUser.UserFullName = data.UserFullName;
                    aspNetUser.NationalID = data.NationalID;
                    aspNetUser.Mobile1 = data.Mobile1;
                    aspNetUser.Mobile2 = data.Mobile2;
                    aspNetUser.JobTitle = data.JobTitle;
                    // The profile image is kept when none is sent, while the other fields are
                    // overwritten even with null values.
                    if (data.ImageProfileUrl != null)
                    {
                        aspNetUser.ImageProfileUrl = data.ImageProfileUrl;
                    }


                    var result = _db.SaveChanges();
                    // A save that changes no rows answers with the fixed no-changes message rather
                    // than "Error".
                    return Ok(result > 0 ? "ok" : "لايوجد تعديل");
                }

            }
            catch (Exception ex)
            {
                // As in the other post actions, failures come back as a 200 body holding the
                // exception text.
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }
        #endregion
    }
}
