/*
 * Builds the signed-in user's sidebar menu as an HTML string and returns header and login profile
 * data for that user. The constructor opens one Re3ayaDB context, caches the user's ID, and reads
 * the base application URL from the UrlApplications row with ID 1. All three actions read through
 * this shared state, and Dispose releases the context. LoadMenu turns the page list returned by
 * sp_GetUserPageList into a two-level list. The other two actions project the user's AspNetUsers
 * row and its hospital into small objects.
 */
using Microsoft.AspNet.Identity;
using Re3ayaApp.Models;
using System;
using System.Linq;
using System.Text;
using System.Web.Http;

namespace Re3ayaApp.Controllers
{
    [Authorize]
    public class MenuController : ApiController
    {
        /// <summary>
        /// Created for each controller instance and released in Dispose.
        /// </summary>
        readonly Re3ayaDB _db;
        readonly string _userId;
        readonly string _applicationPath;
        public MenuController()
        {
            _db = new Re3ayaDB();
            // Cached once for use by every action. GetUserId returns null when the identity has no
            // user ID claim.
            _userId = User.Identity.GetUserId();
            // Single throws unless exactly one row has ID 1, so the controller cannot be
            // constructed without that row.
            _applicationPath = _db.UrlApplications.Single(r => r.ID == 1).Url;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _db.Dispose();
            base.Dispose(disposing);
        }

        [HttpGet]
        [Route("api/LoadMenu")]
        public IHttpActionResult LoadMenu()
        {
            StringBuilder template = new StringBuilder();
            // Only pages flagged for the menu are kept. They are ordered by application first and
            // then by display order, and items render in this order.
            var Menus = _db.sp_GetUserPageList(_userId).AsEnumerable().Where(r => r.DisplayInMenu == true)
                .OrderBy(r => r.ApplicationOrderNo)
                .ThenBy(p => p.DisplayOrder).ToList();

            // Top-level items are those with no parent. Each one is rendered with its direct
            // children only, so pages nested deeper never appear.
            var parentPages = Menus.Where(r => r.ParentID == null).ToList();

            template.Append("<ul class=\"page-sidebar-menu\" id=\"ulMenu\" style=\"list-style-type: none; width: 100%; padding-right: 0px;\">");
            for (int i = 0; i < parentPages.Count; ++i)
            {
                // Only items whose Isheading is false are rendered. Headings are skipped along
                // with their children.
                if (parentPages[i].Isheading == false)
                {
                    var childPages = Menus.Where(r => r.ParentID != null && r.ParentID.Value == parentPages[i].ID).ToList();
                    // A parent with children gets the chaps class and a nested list, while a leaf
                    // gets nav-item.
                    if (childPages.Count > 0)
                    {
                        template.Append("<li class=\"chaps\">");
                    }
                    else
                    {
                        template.Append("<li class=\"nav-item\">");
                    }

                    // A parent without a file path links to # and only acts as a toggle. Otherwise
                    // the link joins ApplicationUrl, the folder name and the file path, so /app/,
                    // Admin and Users.html give /app/Admin/Users.html, since no slash is added
                    // after the URL.
                    if (parentPages[i].FilePath == null)
                    {
                        template.Append("<a href=\"#\" class=\"nav-link nav-toggle\" style=\"font-size: 14px;\">");
                    }
                    else
                    {
                        template.Append(string.Format("<a href=\"{0}{1}/{2}\" class=\"nav-link nav-toggle\" style=\"font-size: 14px;\">", parentPages[i].ApplicationUrl, parentPages[i].ApplicationFolderName, parentPages[i].FilePath));
                    }
                    template.Append("<i class=\"fas fa-angle-right\" style=\"float: right; margin-top: 8px;\"></i>");
                    template.Append(string.Format("<span class=\"title\">{0}</span>", parentPages[i].NameAr));
                    // FontIcon is written out as given after the title, so it can hold the icon's
                    // own markup.
                    template.Append(string.Format("{0}", parentPages[i].FontIcon));
                    template.Append("</a>");

                    if (childPages.Count > 0)
                    {
                        // The child list starts out carrying the hide class.
                        template.Append("<ul class=\"assignments hide\" style=\"list-style-type: none; width: 100%; padding-left: 20px;\">");
                        for (int c = 0; c < childPages.Count; ++c)
                        {
                            template.Append("<li>");
                            // Child links always use the file path and have no # fallback, unlike
                            // the parent.
                            template.Append(string.Format("<a href=\"{0}{1}/{2}\" class=\"nav-link nav-toggle\" style=\"font-size: 14px;\">", 
                                childPages[c].ApplicationUrl,childPages[c].ApplicationFolderName, childPages[c].FilePath));
                            template.Append(string.Format("<span class=\"title\">{0}</span>", childPages[c].NameAr));
                            template.Append(string.Format("{0}", childPages[c].FontIcon));
                            template.Append("</a>");
                            template.Append("</li>");
                        }
                        template.Append("</ul>");
                    }
                    template.Append("</li>");
                }
            }

            template.Append("</ul>");
            // The finished HTML is returned as a single string result.
            return Ok(template.ToString());
        }


        [HttpGet]
        [Route("api/MenuData/GetMenuHeaderData")]
        public IHttpActionResult GetMenuHeaderData()
        {
            // AsEnumerable moves the projection into memory, where the string checks and Replace
            // run. The default avatar is used when no profile image is set, and every ~ is
            // removed, so ~/img/a.png becomes /img/a.png.
            var headerData = _db.AspNetUsers.Where(r => r.Id == _userId)
                .AsEnumerable()
                .Select(r => new
                {
                    r.Id,
                    r.JobTitle,
                    r.UserFullName,
                    HospitalName = r.HospitalId.HasValue ? r.Hospital.HospitalName : "",
                    ImageProfileUrl = string.IsNullOrEmpty(r.ImageProfileUrl) ? "/assets-custom/images/img/Avatar-512.png" : r.ImageProfileUrl.Replace("~", ""),
                })
                .LastOrDefault();
            // headerData is null when no row matches the user ID.
            return Ok(headerData);
        }
        [HttpGet]
        [Route("api/GetEmployeeLoginData")]
        public IHttpActionResult GetEmployeeData()
        {
            // First throws if the user row does not exist.
            AspNetUser _User = _db.AspNetUsers.First(r => r.Id == _userId);

            // Image is always the default avatar under the application path, and Gender is never
            // set, so it stays false. The logo is empty for a user without a hospital or a
            // hospital without a logo URL. Otherwise ~/ is removed and the application path is
            // prefixed, so /app/ and ~/logos/h.png give /app/logos/h.png.
            RTCEmployee employee = new RTCEmployee()
            {
                ID = _User.Id,
                Name = _User.UserFullName,
                Image = _applicationPath + "assets-custom/images/img/Avatar-512.png",

                IsHospitalUser = _User.HospitalId.HasValue,
                HospitalId = _User.HospitalId,
                HospitalName = _User.HospitalId.HasValue ? _User.Hospital.HospitalName : "",
                HospitalLogo = _User.HospitalId.HasValue ? (string.IsNullOrEmpty(_User.Hospital.HospitalLogoUrl) ? "" : _applicationPath + _User.Hospital.HospitalLogoUrl.Replace("~/", ""))  : ""
            };
            return Ok(employee);
        }

        /// <summary>
        /// The login profile returned by GetEmployeeData. IsHospitalUser mirrors whether HospitalId
        /// has a value.
        /// </summary>
        public class RTCEmployee
        {
            public string ID { get; set; }
            public string Name { get; set; }
            public string Image { get; set; }
            public bool Gender { get; set; }
            public bool IsHospitalUser { get; set; }
            public int? HospitalId { get; set; }
            public string HospitalName { get; set; }
            public string HospitalLogo { get; set; }
        }
    }
}
