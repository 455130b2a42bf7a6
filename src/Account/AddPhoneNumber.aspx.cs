/*
 * Starts a phone-number change for the signed-in user. The Identity user manager issues a change
 * token tied to the entered number, and the token is texted when an SMS service is configured. The
 * page then redirects to verification with the number URL-encoded.
 */
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Re3ayaApp.Account
{
    public partial class AddPhoneNumber : System.Web.UI.Page
    {
        protected void PhoneNumber_Click(object sender, EventArgs e)
        {
            var manager = Context.GetOwinContext().GetUserManager<ApplicationUserManager>();
            var code = manager.GenerateChangePhoneNumberToken(User.Identity.GetUserId(), PhoneNumber.Text);
            // With no SMS service set, the redirect still happens, but no code is sent.
            if (manager.SmsService != null)
            {
                var message = new Microsoft.AspNet.Identity.IdentityMessage
                {
                    Destination = PhoneNumber.Text,
                    Body = "Your security code is " + code
                };
                manager.SmsService.Send(message);
            }
            Response.Redirect("/Account/VerifyPhoneNumber?PhoneNumber=" + HttpUtility.UrlEncode(PhoneNumber.Text));
        }
    }
}
