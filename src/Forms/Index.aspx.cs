/*
 * On the first, non-postback request from an authenticated user, looks up the user's role name
 * with the sp_GetUserRoleName procedure and redirects to that role's landing page. Both ICU roles
 * go to ICUPatientManagement, both ER roles go to PatientManagement, and reception goes to
 * ReceptionPatientManagement. A hospital manager goes to the dashboard for their own hospital.
 * Users with no role, with an unmatched role, or who are managers with no hospital stay on this
 * page.
 */
using Microsoft.AspNet.Identity;
using Re3ayaApp.Models;
using System;
using System.Linq;
using System.Web;

namespace Re3ayaApp.Forms
{
    public partial class Index : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack && User.Identity.IsAuthenticated)
            {
                var _currentUserId = HttpContext.Current.User.Identity.GetUserId();
                using (Re3ayaDB _db = new Re3ayaDB())
                {
                    // If the procedure returns several rows, the last one decides. An empty result
                    // gives null, which the next check treats as having no role.
                    var _roleName = _db.sp_GetUserRoleName(_currentUserId).LastOrDefault();

                    if (!string.IsNullOrEmpty(_roleName))
                    {
                        // Role names are compared exactly, including case and spacing, so any
                        // other spelling falls through without a redirect.
                        if (_roleName == "ICU Doctor")
                        {
                            Response.Redirect("~/Forms/ICUPatientManagement");
                        }
                        else if (_roleName == "ICU Manager")
                        {
                            Response.Redirect("~/Forms/ICUPatientManagement");
                        }
                        else if (_roleName == "ER Doctor")
                        {
                            Response.Redirect("~/Forms/PatientManagement");
                        }
                        else if (_roleName == "ER Manager")
                        {
                            Response.Redirect("~/Forms/PatientManagement");
                        }
                        else if (_roleName == "Hospital Reception")
                        {
                            Response.Redirect("~/Forms/ReceptionPatientManagement");
                        }
                        else if (_roleName == "Hospital Manager")
                        {
                            var _currentUser = _db.AspNetUsers.AsEnumerable().Where(r => r.Id == _currentUserId).LastOrDefault();
                            if (_currentUser != null)
                            {
                                if (_currentUser.HospitalId.HasValue)
                                {
                                    // Puts the hospital ID in the query string; for example,
                                    // HospitalId 7 gives ~/Forms/HospitalDashboard?HospitalID=7.
                                    Response.Redirect(string.Format("~/Forms/HospitalDashboard?HospitalID={0}", _currentUser.HospitalId.Value));
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
