/*
 * Works out which users must hear about a hospital event, stores one notification row per
 * recipient, and pushes the alert to web clients and to logged-in mobile devices. Each per-event
 * GetNotification method loads the record behind the event, finds the hospital it belongs to, and
 * collects user ids by role through GetRoleTypeUserListByRoleName. GetNotificationUserList routes
 * an event type to the right lookup. Each FireNotification method runs that lookup first, then
 * saves the rows with PostNotificationList, then calls FireWebNotification and
 * FireMobileNotification with the same id list. The remaining methods read a user's stored
 * notifications back, either as pages or as HTML-ready items, and stamp them as read or hidden. No
 * state is kept between calls, because every method opens and disposes its own Re3ayaDB context.
 */
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Re3ayaApp.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;

namespace Re3ayaApp.Classes
{
    /// <summary>
    /// The class has no fields, so one instance can serve any number of calls in any order. Several
    /// methods read HttpContext.Current, either for the acting user's id or for the OWIN context,
    /// so those methods must run inside a web request.
    /// </summary>
    public class NotificationManager
    {
        /// <summary>
        /// Turns a role enum value into the role name string that sp_GetRoleTypeUserListByRoleName
        /// expects, and returns the users the procedure gives back for that role and hospital id.
        /// ToList runs the procedure and materialises the rows before the using block disposes the
        /// context, so the caller can still enumerate the list. Every recipient list in this class
        /// is built from repeated calls to this method, and each call opens its own context.
        /// </summary>
        public List<AspNetUser> GetRoleTypeUserListByRoleName(UserRoleName _rolename, int _hospitalid)
        {
            using (var context = new Re3ayaDB())
            {
                // Each case passes the name spelled exactly like the enum member. An enum value
                // with no case here falls to default and yields an empty list without touching the
                // database, so a new role needs its own case before any lookup can find its users.
                switch (_rolename)
                {
                    case UserRoleName.ICUManager:
                        return context.sp_GetRoleTypeUserListByRoleName(_hospitalid, "ICUManager").ToList();
                    case UserRoleName.ERManager:
                        return context.sp_GetRoleTypeUserListByRoleName(_hospitalid, "ERManager").ToList();
                    case UserRoleName.HospitalManager:
                        return context.sp_GetRoleTypeUserListByRoleName(_hospitalid, "HospitalManager").ToList();
                    case UserRoleName.HospitalReception:
                        return context.sp_GetRoleTypeUserListByRoleName(_hospitalid, "HospitalReception").ToList();
                    case UserRoleName.ERDoctor:
                        return context.sp_GetRoleTypeUserListByRoleName(_hospitalid, "ERDoctor").ToList();
                    case UserRoleName.SystemAdministrator:
                        return context.sp_GetRoleTypeUserListByRoleName(_hospitalid, "SystemAdministrator").ToList();
                    case UserRoleName.MinistryAdministrator:
                        return context.sp_GetRoleTypeUserListByRoleName(_hospitalid, "MinistryAdministrator").ToList();
                    case UserRoleName.ICUDoctor:
                        return context.sp_GetRoleTypeUserListByRoleName(_hospitalid, "ICUDoctor").ToList();
                    default:
                        // An empty list, rather than null, lets callers chain Select and AddRange
                        // on the result without a null check.
                        return new List<AspNetUser>();
                }
            }
        }

        /// <summary>
        /// Recipients for a new ER visit are ICU doctors and ICU managers, then hospital managers,
        /// then ministry administrators, all looked up with the visit's HospitalID. The lists are
        /// appended in that order and duplicates are not removed. A user returned for two roles
        /// therefore appears twice, and PostNotificationList later writes one row for each
        /// appearance.
        /// </summary>
        public List<string> AddERPatientVisitGetNotification(int _PatientVisitID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var PatientVisit = context.PatientVisits.Where(x => x.ID == _PatientVisitID).SingleOrDefault();
                // Every role lookup below receives this HospitalID, so all recipients come from
                // the same hospital parameter as the visit itself.
                var _HospitalID = PatientVisit.HospitalID; 
                //1- ICU سكرتارية
                var ICUDoctorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.ICUDoctor, _HospitalID).Select(a => new { UserId = a.Id }).ToList();
                // Managers are appended to the same anonymous-type list as the doctors before the
                // list is projected down to plain id strings. The round trip through { UserId }
                // carries no data beyond the id.
                ICUDoctorUserIds.AddRange(GetRoleTypeUserListByRoleName(UserRoleName.ICUManager, _HospitalID).Select(a => new { UserId = a.Id }).ToList());
                _userids.AddRange(ICUDoctorUserIds.Select(x => x.UserId));
                //2-  IT مدير الإدارة الطبية
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, _HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //3- الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, _HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
            }
            return _userids;
        }
        /// <summary>
        /// Returns an empty list. AddERPatientRecordFireNotification therefore saves no rows
        /// (PostNotificationList returns 0), and the mobile push is built from an empty token
        /// array.
        /// </summary>
        public List<string> AddERPatientRecordGetNotification(int _PatientVisitMedicalRecordID)
        {
            List<string> _userids = new List<string>();
            return _userids;
        }
        /// <summary>
        /// Returns an empty list, so AddERPatientAttachmentFireNotification stores nothing and
        /// reports 0 saved rows.
        /// </summary>
        public List<string> AddERPatientAttachmentGetNotification(int _PatientVisitID)
        {
            List<string> _userids = new List<string>();
            return _userids;
        }
        /// <summary>
        /// Returns an empty list. The ventilator-needed event therefore creates no stored rows and
        /// targets no device tokens.
        /// </summary>
        public List<string> ERPatientVentilatorNeededGetNotification(int _PatientVisitID)
        {
            List<string> _userids = new List<string>();
            return _userids;
        }
        /// <summary>
        /// Returns an empty list, like the ventilator-needed case. The Fire method still runs its
        /// web and mobile steps, but with no users.
        /// </summary>
        public List<string> ERPatientVentilatorNotNeededGetNotification(int _PatientVisitID)
        {
            List<string> _userids = new List<string>();
            return _userids;
        }
        /// <summary>
        /// Recipients match AddERPatientVisitGetNotification: ICU doctors and managers, hospital
        /// managers, and ministry administrators of the visit's hospital. The outing reason plays
        /// no part in choosing users; it reaches the stored row only through Parameter1 in
        /// AssignERPatientOutingFireNotification.
        /// </summary>
        public List<string> AssignERPatientOutingGetNotification(int _PatientVisitID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var PatientVisit = context.PatientVisits.Where(x => x.ID == _PatientVisitID).SingleOrDefault();
                var _HospitalID = PatientVisit.HospitalID;
                //1- ICU سكرتارية
                var ICUDoctorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.ICUDoctor, _HospitalID).Select(a => new { UserId = a.Id }).ToList();
                ICUDoctorUserIds.AddRange(GetRoleTypeUserListByRoleName(UserRoleName.ICUManager, _HospitalID).Select(a => new { UserId = a.Id }).ToList());
                _userids.AddRange(ICUDoctorUserIds.Select(x => x.UserId));
                //2-  IT مدير الإدارة الطبية
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, _HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //3- الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, _HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
            }
            return _userids;
        }
        /// <summary>
        /// The parameter is a residence id, not a visit id. The hospital comes from the assigned
        /// bed through bed, room and HospitalID, so it is the hospital that holds the bed. ER
        /// doctors, ER managers and ICU managers of that hospital are notified first, then its
        /// hospital managers and ministry administrators.
        /// </summary>
        public List<string> AssignERPatientVisitToICUGetNotification(int _PatientVisitResidenceID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var PatientVisitResidence = context.PatientVisitResidences.Where(x => x.ID == _PatientVisitResidenceID).SingleOrDefault();
                var _HospitalID = PatientVisitResidence.HospitalBed.HospitalRoom.HospitalID;
                //1- قسم الاصابات 
                var ERDoctorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.ERDoctor, _HospitalID).Select(a => new { UserId = a.Id }).ToList();
                // ER managers and ICU managers join the ER doctors in one list, so all three roles
                // are treated as a single first group before the managerial roles.
                ERDoctorUserIds.AddRange(GetRoleTypeUserListByRoleName(UserRoleName.ERManager, _HospitalID).Select(a => new { UserId = a.Id }).ToList());
                ERDoctorUserIds.AddRange(GetRoleTypeUserListByRoleName(UserRoleName.ICUManager, _HospitalID).Select(a => new { UserId = a.Id }).ToList());
                _userids.AddRange(ERDoctorUserIds.Select(x => x.UserId));
                //2-  IT مدير الإدارة الطبية
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, _HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //3- الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, _HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
            }
            return _userids;
        }
        /// <summary>
        /// Reads both the bed's hospital and the hospital where the visit was opened. All four role
        /// lookups below use the visit's hospital: ER doctors, ER managers, hospital managers and
        /// ministry administrators there.
        /// </summary>
        public List<string> RequestERPatientVisitToICUGetNotification(int _PatientVisitResidenceID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var PatientVisitResidence = context.PatientVisitResidences.Where(x => x.ID == _PatientVisitResidenceID).SingleOrDefault();
                var _icuHospitalID = PatientVisitResidence.HospitalBed.HospitalRoom.HospitalID;
                var _erHospitalID = PatientVisitResidence.PatientVisit.HospitalID;
                //1- قسم الاصابات 
                var ERDoctorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.ERDoctor, _erHospitalID).Select(a => new { UserId = a.Id }).ToList();
                ERDoctorUserIds.AddRange(GetRoleTypeUserListByRoleName(UserRoleName.ERManager, _erHospitalID).Select(a => new { UserId = a.Id }).ToList());
                _userids.AddRange(ERDoctorUserIds.Select(x => x.UserId));
                //2-  IT مدير الإدارة الطبية
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, _erHospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //3- الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, _erHospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
            }
            return _userids;
        }
        /// <summary>
        /// Splits recipients across two hospitals. ICU doctors, ICU managers and ER managers come
        /// from the hospital that owns the bed. Hospital managers and ministry administrators come
        /// from the hospital where the visit was opened. For example, with a visit opened at
        /// hospital 3 and a bed at hospital 7, the first group comes from 7 and the second from 3.
        /// When both ids are equal, everyone comes from one hospital.
        /// </summary>
        public List<string> AcceptTransferringPatientGetNotification(int _PatientVisitResidenceID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var PatientVisitResidence = context.PatientVisitResidences.Where(x => x.ID == _PatientVisitResidenceID).SingleOrDefault();
                var _icuHospitalID = PatientVisitResidence.HospitalBed.HospitalRoom.HospitalID;
                var _erHospitalID = PatientVisitResidence.PatientVisit.HospitalID;
                //1-ICU قسم 
                var ICUDoctorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.ICUDoctor, _icuHospitalID).Select(a => new { UserId = a.Id }).ToList();
                ICUDoctorUserIds.AddRange(GetRoleTypeUserListByRoleName(UserRoleName.ICUManager, _icuHospitalID).Select(a => new { UserId = a.Id }).ToList());
                // The ER manager lookup uses the bed's hospital id (_icuHospitalID), the same id
                // as the two ICU roles above it.
                ICUDoctorUserIds.AddRange(GetRoleTypeUserListByRoleName(UserRoleName.ERManager, _icuHospitalID).Select(a => new { UserId = a.Id }).ToList());
                _userids.AddRange(ICUDoctorUserIds.Select(x => x.UserId));
                //2-  IT مدير الإدارة الطبية
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, _erHospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //3- الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, _erHospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
            }
            return _userids;
        }
        /// <summary>
        /// Uses exactly the same two-hospital split and the same roles as
        /// AcceptTransferringPatientGetNotification. Accept and reject notify the same people, so a
        /// change to one list has to be repeated in the other to keep them equal.
        /// </summary>
        public List<string> RejectTransferringPatientGetNotification(int _PatientVisitResidenceID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var PatientVisitResidence = context.PatientVisitResidences.Where(x => x.ID == _PatientVisitResidenceID).SingleOrDefault();
                var _icuHospitalID = PatientVisitResidence.HospitalBed.HospitalRoom.HospitalID;
                var _erHospitalID = PatientVisitResidence.PatientVisit.HospitalID;
                //1-ICU قسم 
                var ICUDoctorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.ICUDoctor, _icuHospitalID).Select(a => new { UserId = a.Id }).ToList();
                ICUDoctorUserIds.AddRange(GetRoleTypeUserListByRoleName(UserRoleName.ICUManager, _icuHospitalID).Select(a => new { UserId = a.Id }).ToList());
                ICUDoctorUserIds.AddRange(GetRoleTypeUserListByRoleName(UserRoleName.ERManager, _icuHospitalID).Select(a => new { UserId = a.Id }).ToList());
                _userids.AddRange(ICUDoctorUserIds.Select(x => x.UserId));
                //2-  IT مدير الإدارة الطبية
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, _erHospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //3- الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, _erHospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
            }
            return _userids;
        }
        /// <summary>
        /// Chooses which side to tell by comparing the residence's creator (UserId) with the user
        /// recorded in CancelationUserId. When the same user created and cancelled the transfer,
        /// the ER side of the visit's hospital is told. Otherwise the ICU side of the bed's
        /// hospital is told. In both branches hospital managers and ministry administrators of that
        /// same hospital are added.
        /// </summary>
        public List<string> CancelTransferringPatientGetNotification(int _PatientVisitResidenceID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var PatientVisitResidence = context.PatientVisitResidences.Where(x => x.ID == _PatientVisitResidenceID).SingleOrDefault();
                var userManager = HttpContext.Current.GetOwinContext().GetUserManager<ApplicationUserManager>();
                int _icuHospitalID = PatientVisitResidence.HospitalBed.HospitalRoom.HospitalID;
                int _erHospitalID = PatientVisitResidence.PatientVisit.HospitalID;
                var WhoCreateUserId = PatientVisitResidence.UserId;
                var WhoCancelUserId = PatientVisitResidence.CancelationUserId;
                // String == compares values, not references. Two null ids also compare equal and
                // take this ER branch.
                if (WhoCreateUserId == WhoCancelUserId)
                {
                    //1-قسم الاصابات
                    var ERDoctorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.ERDoctor, _erHospitalID).Select(a => new { UserId = a.Id }).ToList();
                    ERDoctorUserIds.AddRange(GetRoleTypeUserListByRoleName(UserRoleName.ERManager, _erHospitalID).Select(a => new { UserId = a.Id }).ToList());
                    _userids.AddRange(ERDoctorUserIds.Select(x => x.UserId));
                    //2-  IT مدير الإدارة الطبية
                    var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, _erHospitalID).Select(a => new { UserId = a.Id });
                    _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                    //3- الادارة المركزية
                    var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, _erHospitalID).Select(a => new { UserId = a.Id });
                    _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
                }
                else
                {
                    //1-ICU قسم 
                    var ICUDoctorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.ICUDoctor, _icuHospitalID).Select(a => new { UserId = a.Id }).ToList();
                    ICUDoctorUserIds.AddRange(GetRoleTypeUserListByRoleName(UserRoleName.ICUManager, _icuHospitalID).Select(a => new { UserId = a.Id }).ToList());
                    _userids.AddRange(ICUDoctorUserIds.Select(x => x.UserId));
                    //2-  IT مدير الإدارة الطبية
                    var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, _icuHospitalID).Select(a => new { UserId = a.Id });
                    _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                    //3- الادارة المركزية
                    var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, _icuHospitalID).Select(a => new { UserId = a.Id });
                    _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
                }
            }
            return _userids;
        }
        /// <summary>
        /// Confirmation goes only to the hospital holding the bed. ICU managers are told, but ICU
        /// doctors are not, followed by hospital managers and ministry administrators of that
        /// hospital.
        /// </summary>
        public List<string> ConfirmTransferringPatientGetNotification(int _PatientVisitResidenceID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var PatientVisitResidence = context.PatientVisitResidences.Where(x => x.ID == _PatientVisitResidenceID).SingleOrDefault();
                var _icuHospitalID = PatientVisitResidence.HospitalBed.HospitalRoom.HospitalID;
                var _erHospitalID = PatientVisitResidence.PatientVisit.HospitalID;
                //1- ICU سكرتارية
                var ICUManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.ICUManager, _icuHospitalID).Select(a => new { UserId = a.Id }).ToList();
                _userids.AddRange(ICUManagerUserIds.Select(x => x.UserId));
                //2-  IT مدير الإدارة الطبية
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, _icuHospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //3- الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, _icuHospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
            }
            return _userids;
        }
        /// <summary>
        /// Returns an empty list, so AddICUPatientRecordFireNotification saves no rows.
        /// </summary>
        public List<string> AddICUPatientRecordGetNotification(int _PatientVisitMedicalRecordID)
        {
            List<string> _userids = new List<string>();
            return _userids;
        }
        /// <summary>
        /// Returns an empty list, so an ICU attachment produces no stored notification and no
        /// targeted devices.
        /// </summary>
        public List<string> AddICUPatientAttachmentGetNotification(int _PatientVisitID)
        {
            List<string> _userids = new List<string>();
            return _userids;
        }
        /// <summary>
        /// The hospital comes from the residence's bed. The recipients are ICU managers, hospital
        /// managers and ministry administrators of that hospital; ICU doctors are not included.
        /// </summary>
        public List<string> AddICUPatientVentilatorGetNotification(int _PatientVisitResidenceID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var PatientVisitResidence = context.PatientVisitResidences.Where(x => x.ID == _PatientVisitResidenceID).SingleOrDefault();
                var _HospitalID = PatientVisitResidence.HospitalBed.HospitalRoom.HospitalID;
                //1- ICU سكرتارية
                var ICUManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.ICUManager, _HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(ICUManagerUserIds.Select(x => x.UserId));
                //2-  IT مدير الإدارة الطبية
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, _HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //3- الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, _HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
            }
            return _userids;
        }
        /// <summary>
        /// Removing a ventilator notifies the same three roles as adding one: ICU managers,
        /// hospital managers and ministry administrators of the bed's hospital.
        /// </summary>
        public List<string> RemoveICUPatientVentilatorGetNotification(int _PatientVisitResidenceID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var PatientVisitResidence = context.PatientVisitResidences.Where(x => x.ID == _PatientVisitResidenceID).SingleOrDefault();
                var _HospitalID = PatientVisitResidence.HospitalBed.HospitalRoom.HospitalID;
                //1- ICU سكرتارية
                var ICUManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.ICUManager, _HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(ICUManagerUserIds.Select(x => x.UserId));
                //2-  IT مدير الإدارة الطبية
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, _HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //3- الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, _HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
            }
            return _userids;
        }
        /// <summary>
        /// An ICU outing reaches ICU managers, hospital managers and ministry administrators of the
        /// bed's hospital. The outing reason is not looked at when choosing users.
        /// </summary>
        public List<string> AssignICUPatientOutingGetNotification(int _PatientVisitResidenceID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var PatientVisitResidence = context.PatientVisitResidences.Where(x => x.ID == _PatientVisitResidenceID).SingleOrDefault();
                var _HospitalID = PatientVisitResidence.HospitalBed.HospitalRoom.HospitalID;
                //1- ICU سكرتارية
                var ICUManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.ICUManager, _HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(ICUManagerUserIds.Select(x => x.UserId));
                //2-  IT مدير الإدارة الطبية
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, _HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //3- الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, _HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
            }
            return _userids;
        }
        /// <summary>
        /// Shift events concern staff records rather than patients. Only hospital managers and
        /// ministry administrators are notified, with the hospital found through the shift's
        /// HospitalShift.
        /// </summary>
        public List<string> AssignDoctorAttendanceGetNotification(int _DoctorShiftID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var DoctorShift = context.DoctorShifts.Where(x => x.ID == _DoctorShiftID).SingleOrDefault();
                //1-  IT مدير الإدارة الطبية
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, DoctorShift.HospitalShift.HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //2- الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, DoctorShift.HospitalShift.HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
            }
            return _userids;
        }
        /// <summary>
        /// Leaving follows attendance exactly: hospital managers and ministry administrators of the
        /// shift's hospital.
        /// </summary>
        public List<string> AssignDoctorLeavingGetNotification(int _DoctorShiftID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var DoctorShift = context.DoctorShifts.Where(x => x.ID == _DoctorShiftID).SingleOrDefault();
                //1-  IT مدير الإدارة الطبية
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, DoctorShift.HospitalShift.HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //2- الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, DoctorShift.HospitalShift.HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
            }
            return _userids;
        }
        /// <summary>
        /// Escalates a late medical record according to whether its author is on shift now. If
        /// CheckDoctotOnline reports the author as present, the list holds only that author's id
        /// and is returned at once. Otherwise the author's hospital is used. ICU doctors and
        /// managers are added when the visit has an active admission, and ER doctors and managers
        /// when it does not. Hospital managers and ministry administrators are added in both cases.
        /// The parameter is a medical record id.
        /// </summary>
        public List<string> MedicalFileLatenessGetNotification(int _LastMedicalFileID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var _record = context.PatientVisitMedicalRecords.Where(x => x.ID == _LastMedicalFileID).SingleOrDefault();
                var IsDocotorOnline = CheckDoctotOnline(_record.UserId);
                if (IsDocotorOnline == true)
                {
                    // The on-shift case skips every role lookup, so the reminder goes only to the
                    // doctor who wrote the record.
                    _userids.Add(_record.UserId);
                    return _userids;
                }
                else
                {
                    // AsEnumerable pulls the AspNetUsers rows into memory before LastOrDefault
                    // filters them, so the match runs in .NET rather than in SQL. HospitalId.Value
                    // assumes the author has a hospital; a null HospitalId throws
                    // InvalidOperationException.
                    var _user = context.AspNetUsers.AsEnumerable().LastOrDefault(x => x.Id == _record.UserId);
                    // In this path the hospital is the author's own HospitalId, not the visit's
                    // HospitalID.
                    var _hospitalid = _user.HospitalId.Value;
                    //1- قسم اصابات
                    var _Admitted = _record.PatientVisit.PatientVisitResidences.Any(x => x.IsConfirmed == true && x.IsCanceled == false && x.IsDeleted == false);
                    if (_Admitted)
                    {
                        //ICU -
                        var ICUDoctorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.ICUDoctor, _hospitalid).Select(a => new { UserId = a.Id }).ToList();
                        ICUDoctorUserIds.AddRange(GetRoleTypeUserListByRoleName(UserRoleName.ICUManager, _hospitalid).Select(a => new { UserId = a.Id }).ToList());
                        _userids.AddRange(ICUDoctorUserIds.Select(x => x.UserId));
                        //2- IT- مدير الإدارة الطبية.                        
                        var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, _hospitalid).Select(a => new { UserId = a.Id });
                        _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                        //3-الادارة المركزية
                        var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, _hospitalid).Select(a => new { UserId = a.Id });
                        _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
                        return _userids;
                    }
                    else
                    {
                        //1- قسم اصابات
                        var ERDoctorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.ERDoctor, _hospitalid).Select(a => new { UserId = a.Id }).ToList();
                        ERDoctorUserIds.AddRange(GetRoleTypeUserListByRoleName(UserRoleName.ERManager, _hospitalid).Select(a => new { UserId = a.Id }).ToList());
                        _userids.AddRange(ERDoctorUserIds.Select(x => x.UserId));
                        //2- IT- مدير الإدارة الطبية.                        
                        var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, _hospitalid).Select(a => new { UserId = a.Id });
                        _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                        //3-الادارة المركزية
                        var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, _hospitalid).Select(a => new { UserId = a.Id });
                        _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
                        return _userids;
                    }
                }
            }
        }
        /// <summary>
        /// A late patient file goes only to hospital managers and ministry administrators of the
        /// visit's hospital. The list is returned from inside the using block, after both lookups
        /// have finished.
        /// </summary>
        public List<string> PatientFileLatenessGetNotification(int _PatientVisitID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var PatientVisit = context.PatientVisits.Where(x => x.ID == _PatientVisitID).SingleOrDefault();
                //1- IT- مدير الإدارة الطبية.                        
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, PatientVisit.HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //2-الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, PatientVisit.HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
                return _userids;
            }
        }
        /// <summary>
        /// This lookup checks its input. A non-positive id, or an id that matches no tank, returns
        /// an empty list without querying roles. OxygenRecordLatenessFireNotification then saves 0
        /// rows.
        /// </summary>
        public List<string> OxygenRecordLatenessGetNotification(int _HospitalTankID)
        {
            List<string> _userids = new List<string>();
            if (_HospitalTankID > 0)
            {
                using (var context = new Re3ayaDB())
                {
                    // SingleOrDefault yields the one matching tank or null, and the null case is
                    // handled by the check below.
                    var HospitalOxygenTank = context.HospitalOxygenTanks.Where(x => x.ID == _HospitalTankID).SingleOrDefault();
                    if (HospitalOxygenTank != null)
                    {
                        //1- IT- مدير الإدارة الطبية.                        
                        var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, HospitalOxygenTank.HospitalID).Select(a => new { UserId = a.Id });
                        _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                        //2-الادارة المركزية
                        var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, HospitalOxygenTank.HospitalID).Select(a => new { UserId = a.Id });
                        _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
                    }
                }
            }
            return _userids;
        }
        /// <summary>
        /// Returns an empty list. CriticalCasesFireNotification therefore stores nothing, whatever
        /// record id it is given.
        /// </summary>
        public List<string> CriticalCasesGetNotification(int _LastMedicalFileID)
        {
            List<string> _userids = new List<string>();
            return _userids;
        }
        /// <summary>
        /// The hospital is reached through the bed state's bed, then its room, then the room's
        /// HospitalID. Only hospital managers and ministry administrators are notified about bed
        /// maintenance.
        /// </summary>
        public List<string> BedMaintenanceRequestGetNotification(int _HospitalBedStateID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var HospitalBedState = context.HospitalBedStates.Where(x => x.ID == _HospitalBedStateID).SingleOrDefault();
                //1- IT- مدير الإدارة الطبية.                        
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, HospitalBedState.HospitalBed.HospitalRoom.HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //2-الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, HospitalBedState.HospitalBed.HospitalRoom.HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
            }
            return _userids;
        }
        /// <summary>
        /// The hospital is reached through the ventilator state's ventilator. The recipients are
        /// hospital managers and ministry administrators, as for bed maintenance.
        /// </summary>
        public List<string> VentilatorMaintenanceRequestGetNotification(int _HospitalVentilatorStateID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var HospitalVentilatorState = context.HospitalVentilatorStates.Where(x => x.ID == _HospitalVentilatorStateID).SingleOrDefault();
                //1- IT- مدير الإدارة الطبية.                        
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, HospitalVentilatorState.HospitalVentilator.HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //2-الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, HospitalVentilatorState.HospitalVentilator.HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
            }
            return _userids;
        }
        /// <summary>
        /// The parameter is a tank rate id. The hospital comes from the rate's oxygen tank, and
        /// hospital managers and ministry administrators of that hospital are returned.
        /// </summary>
        public List<string> AssignOxygenTankRateGetNotification(int _HospitalOxygenTankRateID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var OxygenTankRate = context.HospitalOxygenTankRates.Where(x => x.ID == _HospitalOxygenTankRateID).SingleOrDefault();
                //1- IT- مدير الإدارة الطبية.                        
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, OxygenTankRate.HospitalOxygenTank.HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //2-الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, OxygenTankRate.HospitalOxygenTank.HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
            }
            return _userids;
        }
        /// <summary>
        /// Uses the same lookup and recipients as AssignOxygenTankRateGetNotification. The two
        /// events differ only in the notification type that the Fire methods store and push.
        /// </summary>
        public List<string> OxygenTankCriticalVolumeGetNotification(int _HospitalOxygenTankRateID)
        {
            List<string> _userids = new List<string>();
            using (var context = new Re3ayaDB())
            {
                var OxygenTankRate = context.HospitalOxygenTankRates.Where(x => x.ID == _HospitalOxygenTankRateID).SingleOrDefault();
                //1- IT- مدير الإدارة الطبية.                        
                var HospitalManagerUserIds = GetRoleTypeUserListByRoleName(UserRoleName.HospitalManager, OxygenTankRate.HospitalOxygenTank.HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(HospitalManagerUserIds.Select(x => x.UserId));
                //2-الادارة المركزية
                var MinistryAdministratorUserIds = GetRoleTypeUserListByRoleName(UserRoleName.MinistryAdministrator, OxygenTankRate.HospitalOxygenTank.HospitalID).Select(a => new { UserId = a.Id });
                _userids.AddRange(MinistryAdministratorUserIds.Select(x => x.UserId));
            }
            return _userids;
        }
        /// <summary>
        /// Routes a notification type to its recipient lookup. The meaning of _parameterID depends
        /// on the type: a visit id, a residence id, a medical record id, a doctor shift id, an
        /// oxygen tank id, a bed state id, a ventilator state id or a tank rate id, as each target
        /// method expects. A type with no case returns an empty list.
        /// </summary>
        public List<string> GetNotificationUserList(NotificationTypeEnum _notificationTypeID, int _parameterID)
        {
            switch (_notificationTypeID)
            {
                case NotificationTypeEnum.AddERPatientVisit: return AddERPatientVisitGetNotification(_parameterID);
                case NotificationTypeEnum.AddERPatientRecord: return AddERPatientRecordGetNotification(_parameterID);
                case NotificationTypeEnum.AddERPatientAttachment: return AddERPatientAttachmentGetNotification(_parameterID);
                case NotificationTypeEnum.ERPatientVentilatorNeeded: return ERPatientVentilatorNeededGetNotification(_parameterID);
                case NotificationTypeEnum.ERPatientVentilatorNotNeeded: return ERPatientVentilatorNotNeededGetNotification(_parameterID);
                case NotificationTypeEnum.AssignERPatientOuting: return AssignERPatientOutingGetNotification(_parameterID);
                case NotificationTypeEnum.AssignERPatientVisitToICU: return AssignERPatientVisitToICUGetNotification(_parameterID);
                case NotificationTypeEnum.RequestERPatientVisitToICU: return RequestERPatientVisitToICUGetNotification(_parameterID);
                case NotificationTypeEnum.AcceptTransferringPatient: return AcceptTransferringPatientGetNotification(_parameterID);
                case NotificationTypeEnum.RejectTransferringPatient: return RejectTransferringPatientGetNotification(_parameterID);
                case NotificationTypeEnum.CancelTransferringPatient: return CancelTransferringPatientGetNotification(_parameterID);
                case NotificationTypeEnum.ConfirmTransferringPatient: return ConfirmTransferringPatientGetNotification(_parameterID);
                case NotificationTypeEnum.AddICUPatientRecord: return AddICUPatientRecordGetNotification(_parameterID);
                case NotificationTypeEnum.AddICUPatientAttachment: return AddICUPatientAttachmentGetNotification(_parameterID);
                case NotificationTypeEnum.AddICUPatientVentilator: return AddICUPatientVentilatorGetNotification(_parameterID);
                case NotificationTypeEnum.RemoveICUPatientVentilator: return RemoveICUPatientVentilatorGetNotification(_parameterID);
                case NotificationTypeEnum.AssignICUPatientOuting: return AssignICUPatientOutingGetNotification(_parameterID);
                case NotificationTypeEnum.AssignDoctorAttendance: return AssignDoctorAttendanceGetNotification(_parameterID);
                case NotificationTypeEnum.AssignDoctorLeaving: return AssignDoctorLeavingGetNotification(_parameterID);
                case NotificationTypeEnum.MedicalFileLateness: return MedicalFileLatenessGetNotification(_parameterID);
                case NotificationTypeEnum.PatientFileLateness: return PatientFileLatenessGetNotification(_parameterID);
                case NotificationTypeEnum.OxygenRecordLateness: return OxygenRecordLatenessGetNotification(_parameterID);
                case NotificationTypeEnum.CriticalCases: return CriticalCasesGetNotification(_parameterID);
                case NotificationTypeEnum.BedMaintenanceRequest: return BedMaintenanceRequestGetNotification(_parameterID);
                case NotificationTypeEnum.VentilatorMaintenanceRequest: return VentilatorMaintenanceRequestGetNotification(_parameterID);
                case NotificationTypeEnum.AssignOxygenTankRate: return AssignOxygenTankRateGetNotification(_parameterID);
                case NotificationTypeEnum.OxygenTankCriticalVolume: return OxygenTankCriticalVolumeGetNotification(_parameterID);
                // An unmatched type gives an empty list rather than null, so the Fire methods'
                // AddRange and PostNotificationList still run and save 0 rows.
                default: return new List<string>();
            }
        }
        /// <summary>
        /// Returns true only when the user id belongs to a Doctors row and that doctor has a shift
        /// whose AttendanceTime is at or before now and whose LeavingTime is null. A user who is
        /// not a doctor is never online here. For example, a shift attended at 08:00 with no
        /// leaving time counts as online at 10:00. Once a leaving time is recorded it no longer
        /// counts.
        /// </summary>
        public bool CheckDoctotOnline(string _UserId)
        {
            bool IsOnline = false;
            // DateTime.Now is local time, so the comparison against AttendanceTime only makes
            // sense when attendance times are stored on the same local clock.
            var _currentdate = DateTime.Now;
            using (var context = new Re3ayaDB())
            {
                // AsEnumerable makes the filter run in memory over every Doctors row.
                // LastOrDefault then takes the last match in the order the rows come back, because
                // no ordering is applied.
                var checkdoctor = context.Doctors.AsEnumerable().LastOrDefault(x => x.DoctorUserId == _UserId);
                if (checkdoctor != null)//doctor
                {
                    var _DoctorId = checkdoctor.ID;
                    // This scan works the same way over DoctorShifts. Any one open shift that has
                    // already started is enough to return true.
                    var CheckAtt = context.DoctorShifts.AsEnumerable().LastOrDefault(x => x.DoctorID == _DoctorId && x.AttendanceTime <= _currentdate && x.LeavingTime == null);
                    if (CheckAtt != null)
                    {
                        IsOnline = true;
                    }
                }
            }
            return IsOnline;
        }

        /// <summary>
        /// Saves a single notification row for one receiver under a fresh NotificationKey and
        /// returns the SaveChanges count, which is 1 when the row is written. The ids and
        /// parameters are copied unchanged from the transaction object.
        /// </summary>
        public int PostNotificationUser(RtcNotificationTransactionUser transaction)
        {
            using (var context = new Re3ayaDB())
            {
                NotificationTransaction row = new NotificationTransaction();
                row.NotificationKey = Guid.NewGuid();
                row.NotificationTypeID = transaction.NotificationTypeID;
                row.NotifierUserId = transaction.NotifierUserId;
                row.NotificationRecieverUserId = transaction.NotificationRecieverUserId;
                // A time dated in the current or previous calendar year is kept, and anything
                // older is replaced by now. For example, an unset DateTime has Year 1, which fails
                // the test, so the row is stamped with the current time.
                row.NotificationTime = transaction.NotificationTime.Year >= DateTime.Now.Year - 1 ? transaction.NotificationTime : DateTime.Now;
                row.InsertionDate = DateTime.Now;
                row.PatientVisitID = transaction.PatientVisitID;
                row.PatientVisitResidenceID = transaction.PatientVisitResidenceID;
                row.PatientVisitMedicalRecordID = transaction.PatientVisitMedicalRecordID;
                row.Parameter1 = transaction.Parameter1;
                row.Parameter2 = transaction.Parameter2;
                context.NotificationTransactions.Add(row);
                return context.SaveChanges();
            }
        }
        /// <summary>
        /// Writes one row per receiver and returns how many rows SaveChanges wrote. Five receiver
        /// ids, for example, give five rows and a result of 5. An empty receiver list returns 0
        /// without calling SaveChanges. All rows are added first and then saved by a single
        /// SaveChanges call.
        /// </summary>
        public int PostNotificationList(RtcNotificationTransaction transaction)
        {
            using (var context = new Re3ayaDB())
            {
                NotificationTransaction row;
                var receiverUserIds = transaction.NotificationRecieverUserIds;
                // One key is shared by every row of this call, so the rows created by one event
                // can be grouped by NotificationKey.
                var notificationKey = Guid.NewGuid();
                if (receiverUserIds.Count > 0)
                {
                    List<NotificationTransaction> ListToAdd = new List<NotificationTransaction>();
                    // Every receiver id in the list becomes a row, including repeated ids, so a
                    // user listed twice receives two rows.
                    for (int i = 0; i < receiverUserIds.Count; i++)
                    {
                        row = new NotificationTransaction();
                        row.NotificationKey = notificationKey;
                        row.NotificationTypeID = transaction.NotificationTypeID;
                        row.NotifierUserId = transaction.NotifierUserId;
                        row.NotificationRecieverUserId = receiverUserIds[i];
                        // The same year rule as PostNotificationUser is applied per row.
                        // DateTime.Now is read again for each row, so NotificationTime and
                        // InsertionDate can differ slightly between rows of the same call.
                        row.NotificationTime = transaction.NotificationTime.Year >= DateTime.Now.Year - 1 ? transaction.NotificationTime : DateTime.Now;
                        row.InsertionDate = DateTime.Now;
                        row.PatientVisitID = transaction.PatientVisitID;
                        row.PatientVisitResidenceID = transaction.PatientVisitResidenceID;
                        row.PatientVisitMedicalRecordID = transaction.PatientVisitMedicalRecordID;
                        row.Parameter1 = transaction.Parameter1;
                        row.Parameter2 = transaction.Parameter2;
                        ListToAdd.Add(row);
                    }
                    context.NotificationTransactions.AddRange(ListToAdd);
                    return context.SaveChanges();
                }
                return 0;
            }
        }
        /// <summary>
        /// Triggers the web-side update through NotificationHub.CallNotification, which is called
        /// without arguments. Neither the type nor the user list is passed to it.
        /// </summary>
        public void FireWebNotification(NotificationTypeEnum _NotificationType, List<string> _users)
        {
            NotificationHub.CallNotification();
        }
        /// <summary>
        /// Sends a push to the mobile devices of the given users. It takes the device tokens of
        /// those users whose LogoutTime is null, then reads the NotificationTypes row for the type.
        /// The row's Arabic title and message, plus a data object carrying the message and
        /// RedirectionPageUrl, are passed to PushNotification.SendNotificationFromFirebaseCloud.
        /// </summary>
        public void FireMobileNotification(NotificationTypeEnum _NotificationType, List<string> _users)
        {
            // The enum is cast to int because NotificationTypes.ID is compared as an integer in
            // the query below.
            var _NotificationTypeID = (int)_NotificationType;
            using (var context = new Re3ayaDB())
            {
                // AsEnumerable reads every AspNetUserDevices row into memory before List.Contains
                // filters it. A user with two logged-in devices contributes two tokens, and
                // logged-out devices contribute none.
                var tokens = context.AspNetUserDevices.AsEnumerable().Where(r => _users.Contains(r.UserId) && r.LogoutTime == null).Select(r => r.TokenKey).ToArray();
                var notificationtype = context.NotificationTypes.SingleOrDefault(n => n.ID == _NotificationTypeID);
                // When no NotificationTypes row matches the id, nothing is sent and the method
                // returns quietly.
                if (notificationtype != null)
                {
                    PushNotification.SendNotificationFromFirebaseCloud(tokens, notificationtype.NotificationTitleAr, notificationtype.NotificationMessage, new { Message = notificationtype.NotificationMessage, RedirectUrl = notificationtype.RedirectionPageUrl });
                }
            }
        }
        /// <summary>
        /// Every FireNotification method follows the same order. It gets recipients from
        /// GetNotificationUserList, builds an RtcNotificationTransaction with the current request
        /// user as notifier, saves it with PostNotificationList, and then calls the web and mobile
        /// pushes with the same list. It returns the number of rows saved, so 0 means no recipients
        /// were found. Because the rows are saved before the pushes go out, they already exist when
        /// a client reacts to a push.
        /// </summary>
        public int AddERPatientVisitFireNotification(int _PatientVisitID)
        {
            #region
            List<string> _users = new List<string>();
            // The visit id is both the lookup key for recipients and the PatientVisitID stored on
            // each row.
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.AddERPatientVisit, _PatientVisitID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.AddERPatientVisit;
            // GetUserId reads the signed-in user of the current request, so this call needs a live
            // HttpContext.
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.AddERPatientVisit, _users);
            FireMobileNotification(NotificationTypeEnum.AddERPatientVisit, _users);
            return res;
        }
        /// <summary>
        /// The medical record id, not the visit id, goes to the recipient lookup. Both ids are
        /// stored on the rows, and the current lookup returns an empty list.
        /// </summary>
        public int AddERPatientRecordFireNotification(int _PatientVisitID, int _PatientVisitMedicalRecordID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.AddERPatientRecord, _PatientVisitMedicalRecordID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.AddERPatientRecord;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            notification.PatientVisitMedicalRecordID = _PatientVisitMedicalRecordID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.AddERPatientRecord, _users);
            FireMobileNotification(NotificationTypeEnum.AddERPatientRecord, _users);
            return res;
        }
        /// <summary>
        /// Stores the visit id only. The lookup for this type returns no users, so the result is 0.
        /// </summary>
        public int AddERPatientAttachmentFireNotification(int _PatientVisitID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.AddERPatientAttachment, _PatientVisitID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.AddERPatientAttachment;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.AddERPatientAttachment, _users);
            FireMobileNotification(NotificationTypeEnum.AddERPatientAttachment, _users);
            return res;
        }
        /// <summary>
        /// The visit id is the recipient key and the stored PatientVisitID. This lookup currently
        /// yields an empty list.
        /// </summary>
        public int ERPatientVentilatorNeededFireNotification(int _PatientVisitID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.ERPatientVentilatorNeeded, _PatientVisitID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.ERPatientVentilatorNeeded;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.ERPatientVentilatorNeeded, _users);
            FireMobileNotification(NotificationTypeEnum.ERPatientVentilatorNeeded, _users);
            return res;
        }
        /// <summary>
        /// Mirrors ERPatientVentilatorNeededFireNotification with the not-needed type id and the
        /// same empty recipient list.
        /// </summary>
        public int ERPatientVentilatorNotNeededFireNotification(int _PatientVisitID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.ERPatientVentilatorNotNeeded, _PatientVisitID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.ERPatientVentilatorNotNeeded;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.ERPatientVentilatorNotNeeded, _users);
            FireMobileNotification(NotificationTypeEnum.ERPatientVentilatorNotNeeded, _users);
            return res;
        }
        /// <summary>
        /// The outing reason id goes into Parameter1. GetNotification later formats Parameter1 into
        /// the {0} placeholder of the type's message, so the stored reason is what appears in the
        /// displayed text.
        /// </summary>
        public int AssignERPatientOutingFireNotification(int _PatientVisitID, int _OutingReasonID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.AssignERPatientOuting, _PatientVisitID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.AssignERPatientOuting;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            notification.Parameter1 = _OutingReasonID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.AssignERPatientOuting, _users);
            FireMobileNotification(NotificationTypeEnum.AssignERPatientOuting, _users);
            return res;
        }
        /// <summary>
        /// The residence id is the recipient key, and both the visit id and the residence id are
        /// stored on each row so the notification can point back to either record.
        /// </summary>
        public int AssignERPatientVisitToICUFireNotification(int _PatientVisitID, int _PatientVisitResidenceID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.AssignERPatientVisitToICU, _PatientVisitResidenceID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.AssignERPatientVisitToICU;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            notification.PatientVisitResidenceID = _PatientVisitResidenceID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.AssignERPatientVisitToICU, _users);
            FireMobileNotification(NotificationTypeEnum.AssignERPatientVisitToICU, _users);
            return res;
        }
        /// <summary>
        /// The lookup is keyed by the residence, and its recipients all come from the visit's
        /// hospital. Both the visit id and the residence id are stored on each row.
        /// </summary>
        public int RequestERPatientVisitToICUFireNotification(int _PatientVisitID, int _PatientVisitResidenceID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.RequestERPatientVisitToICU, _PatientVisitResidenceID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.RequestERPatientVisitToICU;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            notification.PatientVisitResidenceID = _PatientVisitResidenceID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.RequestERPatientVisitToICU, _users);
            FireMobileNotification(NotificationTypeEnum.RequestERPatientVisitToICU, _users);
            return res;
        }
        /// <summary>
        /// Acceptance rows carry the visit and residence ids. The recipients span the bed's
        /// hospital and the visit's hospital, as AcceptTransferringPatientGetNotification splits
        /// them.
        /// </summary>
        public int AcceptTransferringPatientFireNotification(int _PatientVisitID, int _PatientVisitResidenceID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.AcceptTransferringPatient, _PatientVisitResidenceID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.AcceptTransferringPatient;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            notification.PatientVisitResidenceID = _PatientVisitResidenceID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.AcceptTransferringPatient, _users);
            FireMobileNotification(NotificationTypeEnum.AcceptTransferringPatient, _users);
            return res;
        }
        /// <summary>
        /// Built the same way as the accept method but with the reject type id. The recipient
        /// groups are identical.
        /// </summary>
        public int RejectTransferringPatientFireNotification(int _PatientVisitID, int _PatientVisitResidenceID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.RejectTransferringPatient, _PatientVisitResidenceID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.RejectTransferringPatient;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            notification.PatientVisitResidenceID = _PatientVisitResidenceID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.RejectTransferringPatient, _users);
            FireMobileNotification(NotificationTypeEnum.RejectTransferringPatient, _users);
            return res;
        }
        /// <summary>
        /// The recipients depend on who cancelled the residence. GetNotificationUserList must run
        /// after CancelationUserId has been saved, or the comparison inside the lookup sees the old
        /// value.
        /// </summary>
        public int CancelTransferringPatientFireNotification(int _PatientVisitID, int _PatientVisitResidenceID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.CancelTransferringPatient, _PatientVisitResidenceID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.CancelTransferringPatient;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            notification.PatientVisitResidenceID = _PatientVisitResidenceID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.CancelTransferringPatient, _users);
            FireMobileNotification(NotificationTypeEnum.CancelTransferringPatient, _users);
            return res;
        }
        /// <summary>
        /// Confirmation rows go to ICU managers, hospital managers and ministry administrators of
        /// the bed's hospital, and carry both ids.
        /// </summary>
        public int ConfirmTransferringPatientFireNotification(int _PatientVisitID, int _PatientVisitResidenceID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.ConfirmTransferringPatient, _PatientVisitResidenceID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.ConfirmTransferringPatient;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            notification.PatientVisitResidenceID = _PatientVisitResidenceID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.ConfirmTransferringPatient, _users);
            FireMobileNotification(NotificationTypeEnum.ConfirmTransferringPatient, _users);
            return res;
        }
        /// <summary>
        /// The medical record id is used for the lookup and stored alongside the visit id. The
        /// lookup currently returns no users.
        /// </summary>
        public int AddICUPatientRecordFireNotification(int _PatientVisitID, int _PatientVisitMedicalRecordID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.AddICUPatientRecord, _PatientVisitMedicalRecordID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.AddICUPatientRecord;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            notification.PatientVisitMedicalRecordID = _PatientVisitMedicalRecordID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.AddICUPatientRecord, _users);
            FireMobileNotification(NotificationTypeEnum.AddICUPatientRecord, _users);
            return res;
        }
        /// <summary>
        /// Keyed by visit id. The lookup returns an empty list, so nothing is stored.
        /// </summary>
        public int AddICUPatientAttachmentFireNotification(int _PatientVisitID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.AddICUPatientAttachment, _PatientVisitID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.AddICUPatientAttachment;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.AddICUPatientAttachment, _users);
            FireMobileNotification(NotificationTypeEnum.AddICUPatientAttachment, _users);
            return res;
        }
        /// <summary>
        /// The residence id selects recipients through the bed's hospital. Both ids go on the
        /// stored rows.
        /// </summary>
        public int AddICUPatientVentilatorFireNotification(int _PatientVisitID, int _PatientVisitResidenceID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.AddICUPatientVentilator, _PatientVisitResidenceID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.AddICUPatientVentilator;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            notification.PatientVisitResidenceID = _PatientVisitResidenceID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.AddICUPatientVentilator, _users);
            FireMobileNotification(NotificationTypeEnum.AddICUPatientVentilator, _users);
            return res;
        }
        /// <summary>
        /// The same as the add-ventilator method apart from the type id. The recipients are the
        /// same three roles.
        /// </summary>
        public int RemoveICUPatientVentilatorFireNotification(int _PatientVisitID, int _PatientVisitResidenceID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.RemoveICUPatientVentilator, _PatientVisitResidenceID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.RemoveICUPatientVentilator;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            notification.PatientVisitResidenceID = _PatientVisitResidenceID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.RemoveICUPatientVentilator, _users);
            FireMobileNotification(NotificationTypeEnum.RemoveICUPatientVentilator, _users);
            return res;
        }
        /// <summary>
        /// The residence id drives the recipient lookup, and the outing reason id is stored in
        /// Parameter1 for the formatted message.
        /// </summary>
        public int AssignICUPatientOutingFireNotification(int _PatientVisitID, int _PatientVisitResidenceID, int _OutingReasonID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.AssignICUPatientOuting, _PatientVisitResidenceID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.AssignICUPatientOuting;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            notification.PatientVisitResidenceID = _PatientVisitResidenceID;
            notification.Parameter1 = _OutingReasonID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.AssignICUPatientOuting, _users);
            FireMobileNotification(NotificationTypeEnum.AssignICUPatientOuting, _users);
            return res;
        }
        /// <summary>
        /// The shift id serves as the recipient key and as Parameter1, and the attendance log id
        /// goes into Parameter2. NotificationTime is set to now explicitly, so it always passes the
        /// year rule in PostNotificationList. No patient ids are stored for staff events.
        /// </summary>
        public int AssignDoctorAttendanceFireNotification(int _DoctorShiftID, int _AttendanceLogID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.AssignDoctorAttendance, _DoctorShiftID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.AssignDoctorAttendance;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.NotificationTime = DateTime.Now;
            notification.Parameter1 = _DoctorShiftID;
            notification.Parameter2 = _AttendanceLogID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.AssignDoctorAttendance, _users);
            FireMobileNotification(NotificationTypeEnum.AssignDoctorAttendance, _users);
            return res;
        }
        /// <summary>
        /// Built like AssignDoctorAttendanceFireNotification with the leaving type. The shift id is
        /// in Parameter1 and the attendance log id in Parameter2.
        /// </summary>
        public int AssignDoctorLeavingFireNotification(int _DoctorShiftID, int _AttendanceLogID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.AssignDoctorLeaving, _DoctorShiftID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.AssignDoctorLeaving;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.NotificationTime = DateTime.Now;
            notification.Parameter1 = _DoctorShiftID;
            notification.Parameter2 = _AttendanceLogID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.AssignDoctorLeaving, _users);
            FireMobileNotification(NotificationTypeEnum.AssignDoctorLeaving, _users);
            return res;
        }
        /// <summary>
        /// No NotifierUserId is set, so rows carry whatever the transaction type holds by default,
        /// and the time comes from the caller. A caller time older than the previous calendar year
        /// is replaced by now when the rows are saved. The recipients may be only the record's
        /// author when that author is on shift.
        /// </summary>
        public int MedicalFileLatenessFireNotification(int _PatientVisitID, int _PatientVisitMedicalRecordID, DateTime _notificationtime)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.MedicalFileLateness, _PatientVisitMedicalRecordID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.MedicalFileLateness;
            notification.NotificationRecieverUserIds = _users;
            notification.NotificationTime = _notificationtime;
            notification.PatientVisitID = _PatientVisitID;
            notification.PatientVisitMedicalRecordID = _PatientVisitMedicalRecordID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.MedicalFileLateness, _users);
            FireMobileNotification(NotificationTypeEnum.MedicalFileLateness, _users);
            return res;
        }
        /// <summary>
        /// Like the medical-record reminder, this sets no notifier and uses the caller's time.
        /// Recipients are the managers and ministry administrators of the visit's hospital.
        /// </summary>
        public int PatientFileLatenessFireNotification(int _PatientVisitID, DateTime _notificationtime)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.PatientFileLateness, _PatientVisitID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.PatientFileLateness;
            notification.NotificationRecieverUserIds = _users;
            notification.NotificationTime = _notificationtime;
            notification.PatientVisitID = _PatientVisitID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.PatientFileLateness, _users);
            FireMobileNotification(NotificationTypeEnum.PatientFileLateness, _users);
            return res;
        }
        /// <summary>
        /// The tank id is both the recipient key and Parameter1. A non-positive or unknown tank id
        /// yields no recipients and a result of 0.
        /// </summary>
        public int OxygenRecordLatenessFireNotification(int _HospitalTankID, DateTime _notificationtime)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.OxygenRecordLateness, _HospitalTankID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.OxygenRecordLateness;
            notification.NotificationRecieverUserIds = _users;
            notification.NotificationTime = _notificationtime;
            notification.Parameter1 = _HospitalTankID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.OxygenRecordLateness, _users);
            FireMobileNotification(NotificationTypeEnum.OxygenRecordLateness, _users);
            return res;
        }
        /// <summary>
        /// Stores the visit and record ids, but CriticalCasesGetNotification returns an empty list,
        /// so no rows are written.
        /// </summary>
        public int CriticalCasesFireNotification(int _PatientVisitID, int _PatientVisitMedicalRecordID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.CriticalCases, _PatientVisitMedicalRecordID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.CriticalCases;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.PatientVisitID = _PatientVisitID;
            notification.PatientVisitMedicalRecordID = _PatientVisitMedicalRecordID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.CriticalCases, _users);
            FireMobileNotification(NotificationTypeEnum.CriticalCases, _users);
            return res;
        }
        /// <summary>
        /// The bed state id is used for the recipient lookup and stored in Parameter1 so the row
        /// points back to the state record.
        /// </summary>
        public int BedMaintenanceRequestFireNotification(int _HospitalBedStateID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.BedMaintenanceRequest, _HospitalBedStateID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.BedMaintenanceRequest;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.Parameter1 = _HospitalBedStateID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.BedMaintenanceRequest, _users);
            FireMobileNotification(NotificationTypeEnum.BedMaintenanceRequest, _users);
            return res;
        }
        /// <summary>
        /// The same id is given to the recipient lookup, which reads HospitalVentilatorStates by
        /// it, and is stored in Parameter1.
        /// </summary>
        public int VentilatorMaintenanceRequestFireNotification(int _HospitalVentilatorID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.VentilatorMaintenanceRequest, _HospitalVentilatorID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.VentilatorMaintenanceRequest;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.Parameter1 = _HospitalVentilatorID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.VentilatorMaintenanceRequest, _users);
            FireMobileNotification(NotificationTypeEnum.VentilatorMaintenanceRequest, _users);
            return res;
        }
        /// <summary>
        /// The rate id selects recipients, while Parameter1 holds the tank id and Parameter2 the
        /// rate id, so both records can be reached from the row.
        /// </summary>
        public int AssignOxygenTankRateFireNotification(int _HospitalOxygenTankID, int _HospitalOxygenTankRateID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.AssignOxygenTankRate, _HospitalOxygenTankRateID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.AssignOxygenTankRate;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.Parameter1 = _HospitalOxygenTankID;
            notification.Parameter2 = _HospitalOxygenTankRateID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.AssignOxygenTankRate, _users);
            FireMobileNotification(NotificationTypeEnum.AssignOxygenTankRate, _users);
            return res;
        }
        /// <summary>
        /// Stores the same two parameters as AssignOxygenTankRateFireNotification, under the
        /// critical-volume type id.
        /// </summary>
        public int OxygenTankCriticalVolumeFireNotification(int _HospitalOxygenTankID, int _HospitalOxygenTankRateID)
        {
            #region
            List<string> _users = new List<string>();
            _users.AddRange(GetNotificationUserList(NotificationTypeEnum.OxygenTankCriticalVolume, _HospitalOxygenTankRateID));
            RtcNotificationTransaction notification = new RtcNotificationTransaction();
            notification.NotificationTypeID = (int)NotificationTypeEnum.OxygenTankCriticalVolume;
            notification.NotifierUserId = HttpContext.Current.User.Identity.GetUserId();
            notification.NotificationRecieverUserIds = _users;
            notification.Parameter1 = _HospitalOxygenTankID;
            notification.Parameter2 = _HospitalOxygenTankRateID;
            var res = PostNotificationList(notification);
            #endregion
            FireWebNotification(NotificationTypeEnum.OxygenTankCriticalVolume, _users);
            FireMobileNotification(NotificationTypeEnum.OxygenTankCriticalVolume, _users);
            return res;
        }

        /// <summary>
        /// Returns one page of ten notifications for the user together with unread and unhidden
        /// counts. index is a page number: page 0 gives items 0–9, and page 2 skips 20 and takes
        /// 10. The whole list from sp_GetEmployeeNotification is loaded and sorted by Id descending
        /// before paging, and the counts cover that whole list rather than the page.
        /// </summary>
        public RtcReturnNotification GetNotification(int index, string userid)
        {
            // The prefix placed before sender image paths is empty, so a stored path such as
            // "~/img/a.png" becomes "/img/a.png" once the tilde is removed.
            var url = "";
            index *= 10;
            using (var context = new Re3ayaDB())
            {
                // Index records each row's position in the procedure's output before the
                // descending sort, so it does not match the position on the page.
                // NotificationMessage is the type's message with Parameter1 formatted into {0}. A
                // message with no placeholder is unchanged, and one with {1} or higher throws
                // FormatException. A null ReadingTime shows the unread icon, and a null HiddenTime
                // leaves the item visible.
                var _dataList = context.sp_GetEmployeeNotification(userid).Select((r, i) => new RtcNotificationItem
                {
                    Index = i,
                    Id = r.NotificationTransactionID,
                    TypeId = r.NotificationTypeID,
                    PageUrl = r.RedirectionPageUrl,
                    NotificationMessage = string.Format(r.NotificationTypeMessage, r.Parameter1),
                    NotificationIcon = string.IsNullOrEmpty(r.NotificationIcon) ? "fa-check" : r.NotificationIcon,
                    NotificationRecieverId = r.NotificationRecieverUserId,
                    ReadIcon = r.ReadingTime != null ? "fa-check" : "fa-dot-circle-o",
                    IsHidien = r.HiddenTime != null,
                    IsRead = r.ReadingTime != null,
                    EmployeeImage = !string.IsNullOrEmpty(r.SenderImageUrl) ? url + r.SenderImageUrl.Replace("~", "") : "../assets-custom/images/boy.png",
                    EmployeeName = r.SenderFullName,
                    InsertionDate = r.InsertionDate.Date < DateTime.Now.Date ? r.InsertionDate.ToString("dd MMM", new CultureInfo("ar-EG")) + " ,الساعة " + r.InsertionDate.ToString("hh:mm tt", new CultureInfo("ar-EG")) : "اليوم الساعة " + r.InsertionDate.ToString("hh:mm tt", new CultureInfo("ar-EG"))
                }).OrderByDescending(r => r.Id).ToList();
                // Skip and Take run on the sorted in-memory list, so a page past the end returns
                // an empty list while the counts stay the same.
                var pageData = new RtcReturnNotification()
                {
                    EmployeeNotificationList = _dataList.Skip(index).Take(10).ToList(),
                    UnReadCount = _dataList.Count(r => !r.IsRead),
                    UnHideCount = _dataList.Count(r => !r.IsHidien)
                };
                return pageData;
            }
        }
        /// <summary>
        /// Returns every notification for the user, newest Id first, with no paging and no read or
        /// hidden flags. EmployeeName is an HTML fragment: an img tag whose src is resolved by
        /// VirtualPathUtility.ToAbsolute, either from the sender's image or from a default image,
        /// followed by the HTML-encoded job title and name. The message is the raw type text,
        /// without Parameter1 formatted in.
        /// </summary>
        public List<RtcNotificationItem> BindallNofification(string userid)
        {
            using (var context = new Re3ayaDB())
            {
                // The job title and name pass through HtmlEncode both in the alt attribute and in
                // the visible text. When there is no sender image, the "~"-rooted default path is
                // what ToAbsolute resolves against the application root.
                var _dataList = context.sp_GetEmployeeNotification(userid).Select((r, i) => new RtcNotificationItem
                {
                    Id = r.NotificationTransactionID,
                    EmployeeName = $"<img src=\"{VirtualPathUtility.ToAbsolute(string.IsNullOrEmpty(r.SenderImageUrl) ? "~/assets-custom/images/boy.png" : r.SenderImageUrl)}\" style=\"width:30px;height:30px;border-radius:100%;\" class=\"img-rounded\" alt=\"{HttpUtility.HtmlEncode(r.SenderJobTitle + " - " + r.SenderFullName)}\"> {HttpUtility.HtmlEncode(r.SenderJobTitle + " - " + r.SenderFullName)}",
                    NotificationMessage = r.NotificationTypeMessage,
                    InsertionDate = r.InsertionDate.Date < DateTime.Now.Date ? r.InsertionDate.ToString("dd MMM", new CultureInfo("ar-EG")) + " ,الساعة " + r.InsertionDate.ToString("hh:mm tt", new CultureInfo("ar-EG")) : "اليوم الساعة " + r.InsertionDate.ToString("hh:mm tt", new CultureInfo("ar-EG"))
                }).OrderByDescending(r => r.Id).ToList();
                return _dataList;
            }
        }
        /// <summary>
        /// Stamps one notification as hidden with the current time and returns the SaveChanges
        /// count. First throws InvalidOperationException when no row has the id. Hiding again
        /// overwrites the earlier time with a later one.
        /// </summary>
        public int HideNotification(int notificationid)
        {
            using (var context = new Re3ayaDB())
            {
                var _record = context.NotificationTransactions.First(r => r.ID == notificationid);
                _record.HiddenTime = DateTime.Now;
                return context.SaveChanges();
            }
        }
        /// <summary>
        /// Stamps one notification as read. It follows the same rules as HideNotification: a
        /// missing id throws, and a repeat call moves ReadingTime forward.
        /// </summary>
        public int ReadNotification(int notificationid)
        {
            using (var context = new Re3ayaDB())
            {
                var _record = context.NotificationTransactions.First(r => r.ID == notificationid);
                _record.ReadingTime = DateTime.Now;
                return context.SaveChanges();
            }
        }
        /// <summary>
        /// Hides all of the signed-in request user's notifications that are not hidden yet, and
        /// returns how many were updated, or 0 when none were. Rows already hidden keep their
        /// original HiddenTime.
        /// </summary>
        public int HideAllNotification(string userid)
        {
            using (var context = new Re3ayaDB())
            {
                string _userId = HttpContext.Current.User.Identity.GetUserId();
                // ToList loads the matching rows so the context tracks them. The property changes
                // in the loop are then written by the single SaveChanges call.
                var _records = context.NotificationTransactions.Where(r => r.NotificationRecieverUserId == _userId && r.HiddenTime == null).ToList();
                foreach (var record in _records)
                {
                    record.HiddenTime = DateTime.Now;
                }
                return context.SaveChanges();
            }
        }
        /// <summary>
        /// Marks every unread notification of the signed-in request user as read in one SaveChanges
        /// call. Rows already read keep their first ReadingTime, and the return value counts only
        /// the rows changed here.
        /// </summary>
        public int ReadAllNotification(string userid)
        {
            using (var context = new Re3ayaDB())
            {
                string _userId = HttpContext.Current.User.Identity.GetUserId();
                var _records = context.NotificationTransactions.Where(r => r.NotificationRecieverUserId == _userId && r.ReadingTime == null).ToList();
                foreach (var record in _records)
                {
                    record.ReadingTime = DateTime.Now;
                }
                return context.SaveChanges();
            }
        }
    }
}
