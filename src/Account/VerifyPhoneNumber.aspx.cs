using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using System;
using System.Web;

namespace Re3ayaApp.Account
{
    /// <summary>
    /// The page that AddPhoneNumber sends the user to: the code that came by SMS confirms the number
    /// of the query string, which is then stored as the user's phone number.
    /// </summary>
    public partial class VerifyPhoneNumber : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            PhoneNumber.Text = Request.QueryString["PhoneNumber"];
        }

        protected void Code_Click(object sender, EventArgs e)
        {
            if (!IsValid)
            {
                return;
            }
            var manager = Context.GetOwinContext().GetUserManager<ApplicationUserManager>();
            var result = manager.ChangePhoneNumber(User.Identity.GetUserId(), PhoneNumber.Text, Code.Text);
            if (result.Succeeded)
            {
                SuccessMessage.Text = "تم حفظ رقم الهاتف.";
            }
            else
            {
                ErrorMessage.Text = "الرمز غير صحيح.";
            }
        }
    }
}
