/*
 * Web API endpoints for user administration over the AspNetUsers table through _db. They list and
 * fetch users as flattened projections, toggle approval, read and replace a user's role through
 * the OWIN-resolved ApplicationUserManager, reset passwords via a stored procedure, and list two
 * lookup tables. UpdateRole keeps the Doctors table in step with the assigned role. Doctor roles
 * ensure one non-deleted Doctor row exists, and any other role soft-deletes the user's rows. The
 * _db context and _userId, which is recorded as the acting user on Doctor rows, are shared fields
 * of the partial class.
 */
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Mvc;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Re3ayaApp.Models;
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace Re3ayaApp.Controllers
{
    public partial class DefaultController : ApiController
    {
        [HttpGet, Route("api/UserManagment/GetAll")]
        public HttpResponseMessage GetAllUser(DataSourceLoadOptions loadOptions)
        {


            // The projection stays a query so DataSourceLoader applies the client's filtering,
            // sorting and paging in the database. HospitalName falls back to an empty string when
            // no hospital is set, and IsDoctor is true only if at least one non-deleted Doctor row
            // exists.
            var Data = _db.AspNetUsers.Select(r => new
            {
                ID = r.Id,
                r.UserFullName,
                r.NationalID,
                r.Mobile1,
                r.Mobile2,
                r.UserName,
                r.ImageProfileUrl,
                HospitalName = r.HospitalId.HasValue ? r.Hospital.HospitalName : "",
                IsDoctor = r.Doctors.Any(x => !x.IsDeleted),
                IsActive = r.IsApproved
            });
            return Request.CreateResponse(DataSourceLoader.Load(Data, loadOptions));
        }

        [HttpGet, Route("api/UserManagment/GetByID/{id}")]
        public IHttpActionResult GetByID(string id)
        {
            // An unknown id makes FirstOrDefault yield null, so the response is Ok with a null
            // body.
            var data = _db.AspNetUsers.Select(r => new
            {
                ID = r.Id,
                r.UserFullName,
                r.NationalID,
                r.Mobile1,
                r.Mobile2,
                r.UserName,
                r.JobTitle,
                r.ImageProfileUrl,
                HospitalName = r.HospitalId.HasValue ? r.Hospital.HospitalName : "",
                IsDoctor = r.Doctors.Any(x => !x.IsDeleted),
                IsActive = r.IsApproved
            }).FirstOrDefault(r => r.ID == id);
            return Ok(data);
        }

        [HttpGet, Route("api/UserManagment/BindUserDataToEdit/{UserID}")]
        public IHttpActionResult BindUserDataToEdit(string UserID)
        {
            // AsEnumerable switches to in-memory LINQ after the Id filter. Unlike GetByID, this
            // returns the raw HospitalId and IsApproved values for an edit form.
            var Data = _db.AspNetUsers.Where(a => a.Id == UserID).AsEnumerable().Select(r => new
            {
                ID = r.Id,
                r.HospitalId,
                r.UserFullName,
                r.NationalID,
                r.Mobile1,
                r.Mobile2,
                r.JobTitle,
                r.UserName,
                r.ImageProfileUrl,
                HospitalName = r.HospitalId.HasValue ? r.Hospital.HospitalName : "",
                IsDoctor = r.Doctors.Any(x => !x.IsDeleted),
                r.IsApproved
            }).FirstOrDefault();
            return Ok(Data);
        }
        [HttpGet, Route("api/UserManagment/BindUserRoles")]
        public IHttpActionResult GetUserRole()
        {

            // Every role is loaded and returned as an Id and Name pair.
            var Data = _db.AspNetRoles.AsEnumerable().Select(r => new
            {
                ID = r.Id,
                Name = r.Name
            }).ToList();
            return Ok(Data);
        }

        [HttpPost, Route("api/UserManagment/Active")]
        public IHttpActionResult ActiveUserManagment(UserManagmentCustom data)
        {
            var result = "";
            try
            {
                var user = _db.AspNetUsers.Find(data.ID);
                // Each call flips approval, so two calls restore the original state; a save that
                // writes no rows reports "Error".
                user.IsApproved = !user.IsApproved;
                result = _db.SaveChanges() > 0 ? "ok" : "Error";
            }
            catch (Exception ex)
            {

                // Failures still answer with HTTP 200, with the exception and inner exception
                // messages in the body instead of "ok".
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
            return Ok(result);
        }

        [HttpGet, Route("api/UserManagment/GetUserRoleData/{userID}")]
        public IHttpActionResult GetUserRoleData(string userID)
        {
            var userManager =
            HttpContext.Current.GetOwinContext().GetUserManager<ApplicationUserManager>();
            // Only the first role is returned, or null when the user has none.
            var role = userManager.GetRoles(userID).FirstOrDefault();

            return Ok(role);
        }

        [HttpPost, Route("api/UserManagment/UpdateRole")]
        public IHttpActionResult UpdateRole(UserManagmentCustom data)
        {
            var userManager =
            HttpContext.Current.GetOwinContext().GetUserManager<ApplicationUserManager>();
            // ToArray snapshots the roles before removal. The user ends with at most the single
            // role in RoleID, or none when RoleID is null.
            var rolesArray = userManager.GetRoles(data.ID).ToArray();
            userManager.RemoveFromRoles(data.ID, rolesArray);
            if (data.RoleID != null)
                userManager.AddToRoles(data.ID, data.RoleID);
            // For example, RoleID "ICU Doctor" adds a Doctor row only if no non-deleted one
            // exists, so repeated calls don't create duplicates.
            if (data.RoleID == "ICU Doctor" || data.RoleID == "ER Doctor")
            {
                var newDoctor = new Doctor
                {
                    InsertionDate = DateTime.Now,
                    IsDeleted = false,
                    DoctorUserId = data.ID,
                    UserId = _userId,
                };
                if (!_db.Doctors.Any(r => r.DoctorUserId == data.ID && !r.IsDeleted))
                    _db.Doctors.Add(newDoctor);

            }
            else
            {
                // Every Doctor row for the user is marked, including rows already deleted, so
                // their deletion date and user are overwritten with now and _userId.
                var doctorList = _db.Doctors.Where(r => r.DoctorUserId == data.ID).ToList();
                foreach (Doctor doctor in doctorList)
                {
                    doctor.IsDeleted = true;
                    doctor.DeletionDate = DateTime.Now;
                    doctor.DeletionUserId = _userId;
                }
            }

            // This single save commits only the Doctor changes; the role changes above go through
            // userManager.
            _db.SaveChanges();

            return Ok("ok");
        }
        [HttpPost, Route("api/UserManagment/ResetPassword")]
        public IHttpActionResult ResetPassword(UserManagmentCustom data)
        {
            try
            {
                // The reset happens inside the stored procedure, and only thrown exceptions are
                // reported back.
                _db.sp_ResetPassword(data.ID);
                return Ok("ok");
            }
            catch (Exception ex)
            {
                return Ok(" -- Message --" + ex.Message + " -- InnerException --" + ex.InnerException?.Message);
            }
        }


        [HttpGet, Route("api/RelativeType/GetRelativeType")]
        public IHttpActionResult GetRelativeType()
        {
            // Soft-deleted relative types are excluded, and only ID and Title are sent.
            var Data = _db.RelativeTypes.Where(r => !r.IsDeleted).Select(r => new
            {
                ID = r.ID,
                r.Title,
            }).ToList();

            return Ok(Data);

        }

        [HttpGet, Route("api/RelativeType/BindMedicalCare")]
        public IHttpActionResult BindMedicalCare()
        {
            // Care types are served under the RelativeType route prefix, with soft-deleted rows
            // excluded.
            var Data = _db.HospitalCareTypes.Where(r => !r.IsDeleted).Select(r => new
            {
                ID = r.ID,
                r.Title,
            }).ToList();

            return Ok(Data);

        }
    }

}
