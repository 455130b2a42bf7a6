using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using Re3ayaApp.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;

namespace Re3ayaApp
{
    public partial class Login : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (User.Identity.IsAuthenticated)
                {
                    var _currentUserId = HttpContext.Current.User.Identity.GetUserId();


                    using (var entity = new Re3ayaDB())
                    {

                        var UserRoles = entity.sp_GetUserRoleName(_currentUserId).LastOrDefault();
                        if (!string.IsNullOrEmpty(UserRoles))
                        {
                            if (UserRoles == "ICU Doctor")
                            {
                                Response.Redirect("~/Forms/ICUPatientManagement");
                            }
                            else if (UserRoles == "ICU Manager")
                            {
                                Response.Redirect("~/Forms/ICUPatientManagement");
                            }
                            else if (UserRoles == "ER Doctor")
                            {
                                Response.Redirect("~/Forms/PatientManagement");
                            }
                            else if (UserRoles == "ER Manager")
                            {
                                Response.Redirect("~/Forms/PatientManagement");
                            }
                            else if (UserRoles == "Hospital Reception")
                            {
                                Response.Redirect("~/Forms/ReceptionPatientManagement");
                            }
                            else if (UserRoles == "Hospital Manager")
                            {
                                var manager = entity.AspNetUsers.AsEnumerable().LastOrDefault(r => r.Id == _currentUserId);
                                if (manager != null && manager.HospitalId != null)
                                {
                                    Response.Redirect(string.Format("~/Forms/HospitalDashboard?HospitalID={0}", manager.HospitalId.Value));
                                }
                            }
                            else if (UserRoles == "Ministry Administrator")
                            {
                                Response.Redirect("~/Forms/Index");
                            }
                            else if (UserRoles == "System Administrator")
                            {
                                Response.Redirect("~/Forms/Index");
                            }
                        }
                    }
                }
            }
        }

        protected async void LogIn(object sender, EventArgs e)
        {
            if (IsValid)
            {
                var userMananger = Context.GetOwinContext().GetUserManager<ApplicationUserManager>();
                var signinMananger = Context.GetOwinContext().GetUserManager<ApplicationSignInManager>();

                var result = await signinMananger.PasswordSignInAsync(UserName.Text, Password.Text, false, false);
                switch (result)
                {
                    case SignInStatus.Success:

                        var currentUser = userMananger.FindByName(UserName.Text);
                        var _userid = currentUser.Id;

                        if (!string.IsNullOrEmpty(DeviceKey.Value))
                        {
                            var res = PostAspNetUserDevice(new Classes.RtcAspNetUserDevice()
                            {
                                DeviceType = (int)Classes.Enums.DeviceTypes.Browser,
                                TokenKey = DeviceKey.Value,
                                DeviceId = DeviceId.Value,
                                UserId = _userid
                            });
                        }

                        if (currentUser.Roles.Count > 0)
                        {
                            if (Request.QueryString["ReturnUrl"] != null)
                            {
                                IdentityHelper.RedirectToReturnUrl(Request.QueryString["ReturnUrl"], Response);
                            }
                            else
                            {
                                var _currentUserId = _userid;

                                using (var entity = new Re3ayaDB())
                                {

                                    var UserRoles = entity.sp_GetUserRoleName(_currentUserId).LastOrDefault();
                                    if (!string.IsNullOrEmpty(UserRoles))
                                    {
                                        if (UserRoles == "ICU Doctor")
                                        {
                                            Response.Redirect("~/Forms/ICUPatientManagement");
                                        }
                                        else if (UserRoles == "ICU Manager")
                                        {
                                            Response.Redirect("~/Forms/ICUPatientManagement");
                                        }
                                        else if (UserRoles == "ER Doctor")
                                        {
                                            Response.Redirect("~/Forms/PatientManagement");
                                        }
                                        else if (UserRoles == "ER Manager")
                                        {
                                            Response.Redirect("~/Forms/PatientManagement");
                                        }
                                        else if (UserRoles == "Hospital Reception")
                                        {
                                            Response.Redirect("~/Forms/ReceptionPatientManagement");
                                        }
                                        else if (UserRoles == "Hospital Manager")
                                        {
                                            var manager = entity.AspNetUsers.AsEnumerable().LastOrDefault(r => r.Id == _currentUserId);
                                            if (manager != null && manager.HospitalId != null)
                                            {
                                                Response.Redirect(string.Format("~/Forms/HospitalDashboard?HospitalID={0}", manager.HospitalId.Value));
                                            }
                                        }
                                        else if (UserRoles == "Ministry Administrator")
                                        {
                                            Response.Redirect("~/Forms/Index");
                                        }
                                        else if (UserRoles == "System Administrator")
                                        {
                                            Response.Redirect("~/Forms/Index");
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            FailureText.Text = "هذا المستخدم لم يتم اضافة صلاحيات له";
                            ErrorMessage.Visible = true;
                        }
                        break;
                    case SignInStatus.LockedOut:
                        Response.Redirect("/Account/Lockout");
                        break;
                    case SignInStatus.RequiresVerification:
                        Response.Redirect(String.Format("~/Account/TwoFactorAuthenticationSignIn?ReturnUrl={0}&RememberMe={1}",
                                                        Request.QueryString["ReturnUrl"],
                                                        false),
                                          true);
                        break;
                    case SignInStatus.Failure:
                        FailureText.Text = "إسم المستخدم غير مفعل إتصل بالدعم الفني";
                        ErrorMessage.Visible = true;
                        break;

                    default:
                        FailureText.Text = "Invalid login attempt";
                        ErrorMessage.Visible = true;
                        break;
                }
            }
        }

        public int PostAspNetUserDevice(Classes.RtcAspNetUserDevice array)
        {
            using (Re3ayaDB dbo = new Re3ayaDB())
            {
                var UserLoginForLogOut = dbo.AspNetUserDevices.Where(x => x.UserId == array.UserId).ToList();
                for (int i = 0; i < UserLoginForLogOut.Count; i++)
                {
                    if (UserLoginForLogOut[i].LogoutTime == null)
                    {
                        UserLoginForLogOut[i].LogoutTime = DateTime.Now;
                    }
                }
                var count = dbo.AspNetUserDevices.Count(r => r.TokenKey == array.TokenKey && r.UserId == array.UserId && r.LogoutTime == null);
                if (count == 0)
                {
                    AspNetUserDevice item = new AspNetUserDevice();
                    item.DeviceId = array.DeviceId;
                    item.DeviceType = array.DeviceType;
                    item.TokenKey = array.TokenKey;
                    item.LoginTime = DateTime.Now;
                    item.UserId = array.UserId;
                    dbo.AspNetUserDevices.Add(item);
                    return dbo.SaveChanges();
                }
                else
                {
                    return 0;
                }
            }
        }

    }
}
