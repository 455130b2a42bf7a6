/*
 * Web API endpoints on the partial DefaultController record where a patient visit is lodged (bed
 * and optional ventilator, stored as PatientVisitResidence rows), track whether the visit needs a
 * ventilator, move a transfer through confirm, cancel or delete, and edit reception patient data.
 * They share the _db context and the _userId of the caller, both set up outside these methods.
 * Residence rows act as versions: a bed or ventilator change soft-deletes the live row and inserts
 * a copy. Most writes follow one order: change the tracked entities, call SaveChanges once, and
 * only if it reports rows written, fire notifications through NotificationManager and log the
 * action with PostDoctorActivity. Every return goes through Ok, so callers must tell success
 * ("ok") from failure ("Error" or a message) by the body, not the status code.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Data.Entity;
using Re3ayaApp.Models;
using Newtonsoft.Json;
using Re3ayaApp.Controllers;
using Re3ayaApp.Classes;

namespace Re3ayaApp.Controllers
{
    public partial class DefaultController : ApiController
    {
        #region Reception PatientVisit ER To ICU

        /// <summary>
        /// Places a visit in a bed, with an optional ventilator. Every earlier residence of the
        /// visit is soft-deleted and one new row is added. The new row is confirmed at once when
        /// the visit's hospital matches the caller's hospital; otherwise it stays pending until
        /// Confirm is called. The same hospital test later picks an "assign" or a "request"
        /// notification and activity type.
        /// </summary>
        [Route("api/PatientVisitResidence/Post")]
        [HttpPost]
        public IHttpActionResult PostPatientVisitResidence(PatientVisitResidenceCustom data)
        {
            ////Need to Check is the user a doctor
            if (!_db.Doctors.Any(r => r.DoctorUserId == _userId && !r.IsDeleted))
            {
                // The refusal is sent with HTTP 200, like every other result here.
                return Ok("ليس لديك صلاحية اضافة زيارة انت لست طبيب");
            }
            // A bed ID of 0 is read as "no bed chosen", so the request is turned back before
            // anything is written.
            if (data.HospitalBedID == 0)
            {
                return Ok("برجاء إختيار السرير");
            }
            // The Any check above already found a matching doctor, so First finds one here too.
            int doctorId = _db.Doctors.First(r => r.DoctorUserId == _userId && !r.IsDeleted).ID;
            // The caller's hospital is compared with the visit's hospital further down to decide
            // between immediate confirmation and a pending request.
            int? hospitalIdForUser = _db.AspNetUsers.First(r => r.Id == _userId).HospitalId;

            // This reads from the view vw_PatientVisit. The view supplies the visit's HospitalID
            // and PatientVisitID to the steps below.
            var PatientVisit = _db.vw_PatientVisit.FirstOrDefault(r => r.PatientVisitID == data.PatientVisitID);

            // The loop marks every residence of the visit, including rows that were already
            // deleted. Each one gets a fresh DeletionDate and DeletionUserId, so after the save
            // only the new row below is live.
            if (_db.PatientVisitResidences.Any(r => r.PatientVisitID == PatientVisit.PatientVisitID))
            {
                var visits = _db.PatientVisitResidences.Where(r => r.PatientVisitID == PatientVisit.PatientVisitID).ToList();
                foreach (var item in visits)
                {
                    item.IsDeleted = true;
                    item.DeletionDate = DateTime.Now;
                    item.DeletionUserId = _userId;
                }
            }

            // The new row starts neither cancelled nor deleted. Its confirmation fields are filled
            // in by the hospital test below.
            PatientVisitResidence patientVisitResidence = new PatientVisitResidence
            {
                UserId = _userId,
                IsCanceled = false,
                IsDeleted = false,
                HospitalBedID = data.HospitalBedID,
                HospitalVentilatorID = data.HospitalVentilatorID,
                InsertionDate = DateTime.Now,
                PatientVisitID = data.PatientVisitID
            };

            // Both null and 0 mean "no ventilator". Otherwise the flag is set on the tracked
            // PatientVisits entity rather than on the view row, so the same SaveChanges writes it.
            if (data.HospitalVentilatorID != null && data.HospitalVentilatorID != 0)
            {
                var visit = _db.PatientVisits.FirstOrDefault(r => r.ID == data.PatientVisitID);
                visit.IsVentilatorNeeded = true;
            }

            // Example: visit hospital 3 and caller hospital 3 give a confirmed row stamped with
            // the caller. Visit hospital 3 and caller hospital 5 give IsConfirmed false, and the
            // row waits for the Confirm endpoint.
            if (PatientVisit.HospitalID == hospitalIdForUser)
            {
                patientVisitResidence.IsConfirmed = true;
                patientVisitResidence.ConfirmationDate = DateTime.Now;
                patientVisitResidence.ConfirmationUserId = _userId;
            }
            else
            {
                patientVisitResidence.IsConfirmed = false;
            }

            // One SaveChanges commits the soft-deletes, the ventilator flag and the new row
            // together, so result counts all of them. The new row's ID is set by this save, and
            // the notifications and log below depend on it.
            _db.PatientVisitResidences.Add(patientVisitResidence);
            int result = _db.SaveChanges();
            if (result > 0)
            {
                //Send Notification
                NotificationManager notifManager = new NotificationManager();
                // The hospital comparison is repeated here to pick the message: an immediate ICU
                // assignment, or a request that the other hospital must accept.
                if (PatientVisit.HospitalID == hospitalIdForUser)
                {
                    notifManager.AssignERPatientVisitToICUFireNotification(patientVisitResidence.PatientVisitID, patientVisitResidence.ID);

                    PostDoctorActivity(new AspNetUserLogCustom()
                    {
                        PatientVisitID = patientVisitResidence.PatientVisitID,
                        PatientVisitResidenceID = patientVisitResidence.ID,
                        ActivityTypeEnum = ActivityTypeEnum.AssignERPatientVisitToICU
                    });
                }
                else
                {
                    notifManager.RequestERPatientVisitToICUFireNotification(patientVisitResidence.PatientVisitID, patientVisitResidence.ID);

                    PostDoctorActivity(new AspNetUserLogCustom()
                    {
                        PatientVisitID = patientVisitResidence.PatientVisitID,
                        PatientVisitResidenceID = patientVisitResidence.ID,
                        ActivityTypeEnum = ActivityTypeEnum.RequestERPatientVisitToICU
                    });
                }



                // The "ok" reply is sent only after the notification and the activity log have
                // run.
                return Ok("ok");
            }
            else
            {
                return Ok("Error");
            }
        }

        #endregion

        #region Change Ventilator

        /// <summary>
        /// Swaps the ventilator on a visit's live residence. The first non-deleted residence is
        /// soft-deleted, and a copy with the new ventilator ID is added. The copy keeps the bed and
        /// the confirmation and cancel flags, and is stamped with the current caller. TimeStart,
        /// TimeEnd and the cancellation date and user are not carried over.
        /// </summary>
        [Route("api/PatientVisitChangeVentilator/Post")]
        [HttpPost]
        public IHttpActionResult PatientVisitChangeVentilator(PatientVisitResidence data)
        {

            // The method expects the visit to have at least one non-deleted residence. With no
            // ordering, FirstOrDefault takes whichever live row the query returns first.
            PatientVisitResidence oldResidence = _db.PatientVisitResidences.FirstOrDefault(r => !r.IsDeleted && r.PatientVisitID == data.PatientVisitID);
            oldResidence.IsDeleted = true;
            oldResidence.DeletionDate = DateTime.Now;
            oldResidence.DeletionUserId = _userId;

            PatientVisitResidence newRes = new PatientVisitResidence
            {
                HospitalBedID = oldResidence.HospitalBedID,
                HospitalVentilatorID = data.HospitalVentilatorID,
                PatientVisitID = oldResidence.PatientVisitID,
                ConfirmationDate = oldResidence.ConfirmationDate,
                ConfirmationUserId = oldResidence.ConfirmationUserId,
                IsConfirmed = oldResidence.IsConfirmed,
                IsCanceled = oldResidence.IsCanceled,
                IsDeleted = false,
                InsertionDate = DateTime.Now,
                UserId = _userId,

            };

            _db.PatientVisitResidences.Add(newRes);
            // A normal run writes two rows, the soft-deleted old one and the new one, so result is
            // 2.
            int result = _db.SaveChanges();
            if (result > 0)
            {
                NotificationManager notif = new NotificationManager();
                // Notification and activity both point at the new residence ID that the save
                // produced.
                notif.AddICUPatientVentilatorFireNotification(newRes.PatientVisitID, newRes.ID);

                PostDoctorActivity(new AspNetUserLogCustom()
                {
                    PatientVisitID = newRes.PatientVisitID,
                    PatientVisitResidenceID = newRes.ID,
                    ActivityTypeEnum = ActivityTypeEnum.AddICUPatientVentilator
                });
                return Ok("ok");
            }
            else
            {
                return Ok("Error");
            }
        }


        #endregion

        #region Change Ventilator Need

        /// <summary>
        /// Changes ventilator need along two paths. If the visit has a confirmed live residence
        /// (the patient is in ICU), the residence is versioned the same way as in
        /// PatientVisitChangeVentilator. Otherwise only PatientVisit.IsVentilatorNeeded is toggled.
        /// This endpoint fires no new notification and, in the ICU path, leaves the visit flag
        /// unchanged; PatientVisitVentilatorNeedChange below does both.
        /// </summary>
        [Route("api/PatientVisitVentilatorNeed/Post")]
        [HttpPost]
        public IHttpActionResult PatientVisitVentilatorNeed(RTCPatientVisitVentilator data)
        {
            // result stays 0 on any path that does not save, and the final return then reports
            // "Error".
            int result = 0;

            // The residence checks below run over the visit's PatientVisitResidences navigation
            // collection, not through a fresh query.
            PatientVisit patientVisit = _db.PatientVisits.FirstOrDefault(r => r.ID == data.PatientVisitID);

            // Only this test requires IsConfirmed. The LastOrDefault below takes the last live
            // residence in collection order, whether or not that row is confirmed.
            if (patientVisit.PatientVisitResidences.Any(r => !r.IsDeleted && r.PatientVisitID == data.PatientVisitID && r.IsConfirmed))
            {
                PatientVisitResidence lastResOldICU = patientVisit.PatientVisitResidences.LastOrDefault(r => !r.IsDeleted && r.PatientVisitID == data.PatientVisitID);

                // Examples. The live row has ventilator 7 and the request is needed=true with
                // ventilator 7: both sides are false, so the reply is "doesn't change". A request
                // of needed=false with ventilator 7: false != true, so a row without a ventilator
                // is added. A request of needed=true with ventilator 9: the IDs differ, so a row
                // with ventilator 9 is added.
                if (data.IsVentilatorNeeded != (lastResOldICU.HospitalVentilatorID != null) || data.HospitalVentilatorID != lastResOldICU.HospitalVentilatorID)
                {
                    PatientVisitResidence newRes = new PatientVisitResidence();

                    newRes.PatientVisitID = lastResOldICU.PatientVisitID;
                    newRes.HospitalBedID = lastResOldICU.HospitalBedID;
                    // When the ventilator is not needed, HospitalVentilatorID is left at its
                    // default, which frees the ventilator in the new version.
                    if (data.IsVentilatorNeeded)
                    {
                        newRes.HospitalVentilatorID = data.HospitalVentilatorID;
                    }
                    newRes.TimeStart = lastResOldICU.TimeStart;
                    newRes.TimeEnd = lastResOldICU.TimeEnd;
                    // The original inserting user is copied here. PatientVisitChangeVentilator
                    // stamps the current caller instead.
                    newRes.UserId = lastResOldICU.UserId;
                    newRes.InsertionDate = DateTime.Now;
                    newRes.IsConfirmed = lastResOldICU.IsConfirmed;
                    newRes.ConfirmationDate = lastResOldICU.ConfirmationDate;
                    newRes.ConfirmationUserId = lastResOldICU.ConfirmationUserId;
                    newRes.IsCanceled = lastResOldICU.IsCanceled;
                    newRes.CancelationDate = lastResOldICU.CancelationDate;
                    newRes.CancelationUserId = lastResOldICU.CancelationUserId;
                    // The old row was picked with !IsDeleted, so the copy starts live. The old
                    // row's deletion fields are copied along with it.
                    newRes.IsDeleted = lastResOldICU.IsDeleted;
                    newRes.DeletionDate = lastResOldICU.DeletionDate;
                    newRes.DeletionUserId = lastResOldICU.DeletionUserId;

                    _db.PatientVisitResidences.Add(newRes);
                    // The copy replaces the old residence (as in PatientVisitChangeVentilator), so only one stays live.
                    lastResOldICU.IsDeleted = true; lastResOldICU.DeletionDate = DateTime.Now; lastResOldICU.DeletionUserId = _userId;
                    // result counts both the inserted copy and the soft-deleted old row.
                    result = _db.SaveChanges();

                    // The old notification is removed whether or not the save wrote rows. It is
                    // keyed by the old residence ID, which the new row does not share.
                    NotificationManager notif = new NotificationManager();
                    // Remove Old Notification
                    notif.RemoveICUPatientVentilatorFireNotification(lastResOldICU.PatientVisitID, lastResOldICU.ID);

                    if (result > 0)
                    {
                        if (data.IsVentilatorNeeded)
                        {
                            PostDoctorActivity(new AspNetUserLogCustom()
                            {
                                PatientVisitID = data.PatientVisitID,
                                PatientVisitResidenceID = newRes.ID,
                                ActivityTypeEnum = ActivityTypeEnum.AddICUPatientVentilator
                            });
                        }
                        else
                        {
                            PostDoctorActivity(new AspNetUserLogCustom()
                            {
                                PatientVisitID = data.PatientVisitID,
                                PatientVisitResidenceID = newRes.ID,
                                ActivityTypeEnum = ActivityTypeEnum.RemoveICUPatientVentilator
                            });
                        }
                    }
                }
                else
                {
                    // An unchanged request returns without writing, so no activity is logged.
                    return Ok("Ventilator need doesn't change");
                }
            }

            else
            {
                // Entity Framework hands back the already-tracked instance for this key, so this
                // is the same visit as patientVisit above.
                PatientVisit PatientVisit = _db.PatientVisits.SingleOrDefault(r => r.ID == data.PatientVisitID);

                if (!(PatientVisit.IsVentilatorNeeded == data.IsVentilatorNeeded))
                {
                    if (PatientVisit != null)
                    {
                        PatientVisit.IsVentilatorNeeded = data.IsVentilatorNeeded;
                        result = _db.SaveChanges();

                        if (result > 0)
                        {
                            if (data.IsVentilatorNeeded)
                            {
                                // This path logs the ER activity types but fires no notification.
                                PostDoctorActivity(new AspNetUserLogCustom()
                                {
                                    PatientVisitID = data.PatientVisitID,
                                    ActivityTypeEnum = ActivityTypeEnum.ERPatientVentilatorNeeded
                                });
                            }
                            else
                            {
                                PostDoctorActivity(new AspNetUserLogCustom()
                                {
                                    PatientVisitID = data.PatientVisitID,
                                    ActivityTypeEnum = ActivityTypeEnum.ERPatientVentilatorNotNeeded
                                });
                            }
                        }
                    }
                }
                else
                {
                    return Ok("Ventilator need doesn't change");
                }
            }

            // "Error" covers both a save that wrote nothing and the ICU path when SaveChanges
            // returned 0.
            return Ok(result > 0 ? "ok" : "Error");
        }


        #endregion


        #region Change Ventilator Need In ER

        /// <summary>
        /// Updates only the visit's ventilator-need flag, for a patient still in ER. When the flag
        /// really changes and the save succeeds, it fires an ER notification keyed by the visit ID
        /// and logs the matching activity. An unknown visit ID leaves result at 0 and returns
        /// "Error".
        /// </summary>
        [Route("api/PatientVisitVentilatorNeedChangeER/Post")]
        [HttpPost]
        public IHttpActionResult PatientVisitVentilatorNeedChangeER(RTCPatientVisitVentilator data)
        {
            int result = 0;

            PatientVisit PatientVisit = _db.PatientVisits.SingleOrDefault(r => r.ID == data.PatientVisitID);

            // A missing visit skips every write and falls through to the final "Error".
            if (PatientVisit != null)
            {
                if (!(PatientVisit.IsVentilatorNeeded == data.IsVentilatorNeeded))
                {
                    PatientVisit.IsVentilatorNeeded = data.IsVentilatorNeeded;
                    result = _db.SaveChanges();

                    if (result > 0)
                    {
                        NotificationManager notif = new NotificationManager();
                        if (data.IsVentilatorNeeded)
                        {
                            // create new Notification
                            notif.ERPatientVentilatorNeededFireNotification(PatientVisit.ID);

                            // The activity is logged after the notification, and only when the
                            // save wrote a row.
                            PostDoctorActivity(new AspNetUserLogCustom()
                            {
                                PatientVisitID = data.PatientVisitID,
                                ActivityTypeEnum = ActivityTypeEnum.ERPatientVentilatorNeeded
                            });
                        }
                        else
                        {
                            // create new Notification
                            notif.ERPatientVentilatorNotNeededFireNotification(PatientVisit.ID);

                            PostDoctorActivity(new AspNetUserLogCustom()
                            {
                                PatientVisitID = data.PatientVisitID,
                                ActivityTypeEnum = ActivityTypeEnum.ERPatientVentilatorNotNeeded
                            });
                        }
                    }
                }
                else
                {
                    return Ok("Ventilator need doesn't change");
                }
            }


            return Ok(result > 0 ? "ok" : "Error");
        }


        #endregion

        #region Change Ventilator Need In ICU

        /// <summary>
        /// ICU version of the ventilator-need change. It uses the same versioning test and copy as
        /// PatientVisitVentilatorNeed, and also sets the visit's IsVentilatorNeeded in the same
        /// save. Notifications are sent only after a successful save: an "add" for the new
        /// residence, or a "remove" for the old one.
        /// </summary>
        [Route("api/PatientVisitVentilatorNeedChange/Post")]
        [HttpPost]
        public IHttpActionResult PatientVisitVentilatorNeedChange(RTCPatientVisitVentilator data)
        {
            int result = 0;

            PatientVisit patientVisit = _db.PatientVisits.FirstOrDefault(r => r.ID == data.PatientVisitID);

            if (patientVisit.PatientVisitResidences.Any(r => !r.IsDeleted && r.PatientVisitID == data.PatientVisitID && r.IsConfirmed))
            {
                PatientVisitResidence lastResOldICU = patientVisit.PatientVisitResidences.LastOrDefault(r => !r.IsDeleted && r.PatientVisitID == data.PatientVisitID);

                if (data.IsVentilatorNeeded != (lastResOldICU.HospitalVentilatorID != null) || data.HospitalVentilatorID != lastResOldICU.HospitalVentilatorID)
                {
                    PatientVisitResidence newRes = new PatientVisitResidence();

                    newRes.PatientVisitID = lastResOldICU.PatientVisitID;
                    newRes.HospitalBedID = lastResOldICU.HospitalBedID;
                    if (data.IsVentilatorNeeded)
                    {
                        newRes.HospitalVentilatorID = data.HospitalVentilatorID;
                    }
                    newRes.TimeStart = lastResOldICU.TimeStart;
                    newRes.TimeEnd = lastResOldICU.TimeEnd;
                    newRes.UserId = lastResOldICU.UserId;
                    newRes.InsertionDate = DateTime.Now;
                    newRes.IsConfirmed = lastResOldICU.IsConfirmed;
                    newRes.ConfirmationDate = lastResOldICU.ConfirmationDate;
                    newRes.ConfirmationUserId = lastResOldICU.ConfirmationUserId;
                    newRes.IsCanceled = lastResOldICU.IsCanceled;
                    newRes.CancelationDate = lastResOldICU.CancelationDate;
                    newRes.CancelationUserId = lastResOldICU.CancelationUserId;
                    newRes.IsDeleted = lastResOldICU.IsDeleted;
                    newRes.DeletionDate = lastResOldICU.DeletionDate;
                    newRes.DeletionUserId = lastResOldICU.DeletionUserId;

                    _db.PatientVisitResidences.Add(newRes);
                    // The copy replaces the old residence (as in PatientVisitChangeVentilator), so only one stays live.
                    lastResOldICU.IsDeleted = true; lastResOldICU.DeletionDate = DateTime.Now; lastResOldICU.DeletionUserId = _userId;
                    // Keeping the visit flag in this SaveChanges keeps it in step with the new
                    // residence; result can then count up to three rows.
                    patientVisit.IsVentilatorNeeded = data.IsVentilatorNeeded;
                    result = _db.SaveChanges();

                    if (result > 0)
                    {
                        NotificationManager notif = new NotificationManager();
                        if (data.IsVentilatorNeeded)
                        {
                            // The add notification points at the new residence ID, which exists
                            // only after the save.
                            notif.AddICUPatientVentilatorFireNotification(newRes.PatientVisitID, newRes.ID);
                            PostDoctorActivity(new AspNetUserLogCustom()
                            {
                                PatientVisitID = data.PatientVisitID,
                                PatientVisitResidenceID = newRes.ID,
                                ActivityTypeEnum = ActivityTypeEnum.AddICUPatientVentilator
                            });
                        }
                        else
                        {
                            // The remove notification targets the old, now soft-deleted residence,
                            // because that is the row the earlier add notification was keyed to.
                            notif.RemoveICUPatientVentilatorFireNotification(lastResOldICU.PatientVisitID, lastResOldICU.ID);
                            PostDoctorActivity(new AspNetUserLogCustom()
                            {
                                PatientVisitID = data.PatientVisitID,
                                PatientVisitResidenceID = newRes.ID,
                                ActivityTypeEnum = ActivityTypeEnum.RemoveICUPatientVentilator
                            });
                        }
                    }
                }
                else
                {
                    return Ok("Ventilator need doesn't change");
                }
            }

            else
            {
                // This fallback for visits without a confirmed live residence matches the one in
                // PatientVisitVentilatorNeed: flag only, no notification.
                PatientVisit PatientVisit = _db.PatientVisits.SingleOrDefault(r => r.ID == data.PatientVisitID);

                if (!(PatientVisit.IsVentilatorNeeded == data.IsVentilatorNeeded))
                {
                    if (PatientVisit != null)
                    {
                        PatientVisit.IsVentilatorNeeded = data.IsVentilatorNeeded;
                        result = _db.SaveChanges();

                        if (result > 0)
                        {
                            if (data.IsVentilatorNeeded)
                            {
                                PostDoctorActivity(new AspNetUserLogCustom()
                                {
                                    PatientVisitID = data.PatientVisitID,
                                    ActivityTypeEnum = ActivityTypeEnum.ERPatientVentilatorNeeded
                                });
                            }
                            else
                            {
                                PostDoctorActivity(new AspNetUserLogCustom()
                                {
                                    PatientVisitID = data.PatientVisitID,
                                    ActivityTypeEnum = ActivityTypeEnum.ERPatientVentilatorNotNeeded
                                });
                            }
                        }
                    }
                }
                else
                {
                    return Ok("Ventilator need doesn't change");
                }
            }

            return Ok(result > 0 ? "ok" : "Error");
        }


        #endregion

        #region Acknowlage

        /// <summary>
        /// Accepts a pending transfer. The residence with the given key is marked confirmed and
        /// stamped with the caller, then AcceptTransferringPatient is logged. The row's cancel and
        /// delete flags are not checked or changed.
        /// </summary>
        [Route("api/PatientVisitResidence/Confirm")]
        [HttpPost]
        public IHttpActionResult Confirm(PatientVisitResidenceCustom data)
        {
            ////Need to Check is the user a doctor
            if (!_db.Doctors.Any(r => r.DoctorUserId == _userId && !r.IsDeleted))
            {
                return Ok("ليس لديك صلاحية اضافة زيارة انت لست طبيب");
            }
            int doctorId = _db.Doctors.First(r => r.DoctorUserId == _userId && !r.IsDeleted).ID;

            // Find checks the context's tracked entities first and goes to the database only if
            // the key is not already loaded.
            PatientVisitResidence residence = _db.PatientVisitResidences.Find(data.ID);
            residence.IsConfirmed = true;
            residence.ConfirmationDate = DateTime.Now;
            residence.ConfirmationUserId = _userId;

            // The confirmation date changes on every call, so confirming an already confirmed row
            // still writes one row and returns "ok".
            int result = _db.SaveChanges();
            if (result > 0)
            {
                PostDoctorActivity(new AspNetUserLogCustom()
                {
                    PatientVisitID = residence.PatientVisitID,
                    PatientVisitResidenceID = residence.ID,
                    ActivityTypeEnum = ActivityTypeEnum.AcceptTransferringPatient
                });

                return Ok("ok");
            }
            else
            {
                return Ok("Error");
            }
        }


        #endregion

        #region Cancel - Reject

        /// <summary>
        /// Cancels a transfer by setting IsCanceled and logs CancelTransferringPatient. IsDeleted
        /// stays false, so the row still passes the !IsDeleted filters used by the ventilator
        /// endpoints.
        /// </summary>
        [Route("api/PatientVisitResidence/Cancel")]
        [HttpPost]
        public IHttpActionResult Cancel(PatientVisitResidenceCustom data)
        {
            ////Need to Check is the user a doctor
            if (!_db.Doctors.Any(r => r.DoctorUserId == _userId && !r.IsDeleted))
            {
                return Ok("ليس لديك صلاحية اضافة زيارة انت لست طبيب");
            }
            int doctorId = _db.Doctors.First(r => r.DoctorUserId == _userId && !r.IsDeleted).ID;

            PatientVisitResidence residence = _db.PatientVisitResidences.Find(data.ID);
            residence.IsCanceled = true;
            residence.CancelationDate = DateTime.Now;
            residence.CancelationUserId = _userId;

            int result = _db.SaveChanges();
            if (result > 0)
            {
                PostDoctorActivity(new AspNetUserLogCustom()
                {
                    PatientVisitID = residence.PatientVisitID,
                    PatientVisitResidenceID = residence.ID,
                    ActivityTypeEnum = ActivityTypeEnum.CancelTransferringPatient
                });

                return Ok("ok");
            }
            else
            {
                return Ok("Error");
            }
        }


        #endregion

        #region Cancel - Reject

        /// <summary>
        /// Rejects a transfer by soft-deleting the residence and logs RejectTransferringPatient.
        /// The row stays in the table, but the !IsDeleted queries above no longer see it.
        /// </summary>
        [Route("api/PatientVisitResidence/Delete")]
        [HttpPost]
        public IHttpActionResult Delete(PatientVisitResidenceCustom data)
        {
            ////Need to Check is the user a doctor
            if (!_db.Doctors.Any(r => r.DoctorUserId == _userId && !r.IsDeleted))
            {
                return Ok("ليس لديك صلاحية اضافة زيارة انت لست طبيب");
            }
            int doctorId = _db.Doctors.First(r => r.DoctorUserId == _userId && !r.IsDeleted).ID;

            PatientVisitResidence residence = _db.PatientVisitResidences.Find(data.ID);
            residence.IsDeleted = true;
            residence.DeletionDate = DateTime.Now;
            residence.DeletionUserId = _userId;

            int result = _db.SaveChanges();
            if (result > 0)
            {
                PostDoctorActivity(new AspNetUserLogCustom()
                {
                    PatientVisitID = residence.PatientVisitID,
                    PatientVisitResidenceID = residence.ID,
                    ActivityTypeEnum = ActivityTypeEnum.RejectTransferringPatient
                });

                return Ok("ok");
            }
            else
            {
                return Ok("Error");
            }
        }


        #endregion

        #region Reception Patient Management

        /// <summary>
        /// Overwrites a patient's reception data and appends relatives. Birth date is derived from
        /// the age sent by the client. Name, national ID, insurance number and both mobiles are
        /// replaced with whatever arrives, including nulls.
        /// </summary>
        [HttpPost]
        [Route("api/ReceptionPatientManagement/EditStandardPatientData")]
        public IHttpActionResult EditStandardPatientData(RTcPatient rTcPatient)
        {

            Patient patient = _db.Patients.FirstOrDefault(a => a.ID == rTcPatient.ID);
            // Keep the stored birth date unless a different age is sent.
            if (rTcPatient.Age.HasValue && (!patient.BirthDate.HasValue || CalculateAge(patient.BirthDate.Value) != rTcPatient.Age.Value))
            {
                // Example: a stored birth date that gives 38 and a request age of 40 reset the
                // birth date to today minus 40 years. A request age of 38 keeps the stored date. A
                // null age leaves it alone.
                patient.BirthDate = DateTime.Now.AddYears(-rTcPatient.Age.Value);
            }
            patient.FullName = rTcPatient.FullName;
            patient.NationalID = rTcPatient.NationalID;
            patient.InsuranceNo = rTcPatient.InsuranceNo;
            patient.Mobile1 = rTcPatient.Mobile1;
            patient.Mobile2 = rTcPatient.Mobile2;

            // Relatives are only added, never matched or removed, so each call appends new rows
            // for every typed entry it sends.
            for (int i = 0; i < rTcPatient.Relatives.Count(); i++)
            {
                // Entries without a RelativeTypeID are skipped. OrderNo still uses the list index,
                // so when entry 1 is skipped, entries 0 and 2 keep OrderNo 0 and 2.
                if (rTcPatient.Relatives[i].RelativeTypeID != null)
                {
                    patient.PatientRelatives.Add(new PatientRelative()
                    {
                        FullName = rTcPatient.Relatives[i].FullName,
                        InsertionDate = DateTime.Now,
                        IsDeleted = false,
                        Mobile1 = rTcPatient.Relatives[i].Mobile1,
                        Mobile2 = rTcPatient.Relatives[i].Mobile2,
                        NationalID = rTcPatient.Relatives[i].NationalID,
                        OrderNo = i,
                        RelativeTypeID = rTcPatient.Relatives[i].RelativeTypeID.Value,
                        UserId = _userId
                    });
                }

            }

            // One save writes the patient changes and the new relatives together. "Error" means
            // SaveChanges reported no rows written.
            return Ok(_db.SaveChanges() > 0 ? "ok" : "Error");
        }

        /// <summary>
        /// Returns the medical file URL from the first record the view vw_PatientVisitMedicalRecord
        /// gives for the visit ID.
        /// </summary>
        [HttpGet]
        [Route("api/ReceptionPatientManagement/GetMedicalFileUrl/{id}")]
        public IHttpActionResult GetMedicalFileUrl(int id)
        {
            // With no matching record, the null-conditional gives null and that null is passed to
            // Ok.
            var uri = _db.vw_PatientVisitMedicalRecord.FirstOrDefault(a => a.PatientVisitID == id)?.MedicalFileUrl;

            return Ok(uri);
        }
        #endregion

    }
}
