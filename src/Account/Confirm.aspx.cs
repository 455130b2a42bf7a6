/*
 * Confirms a user's email from the code and user ID read from the request. When both are present
 * and the Identity manager accepts them, only the success panel shows. A missing value or a failed
 * confirmation shows the error panel instead.
 */
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Re3ayaApp.Account
{
    public partial class Confirm : System.Web.UI.Page
    {
        protected string StatusMessage { get; private set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            var code = IdentityHelper.GetCodeFromRequest(Request);
            var userId = IdentityHelper.GetUserIdFromRequest(Request);
            if (code != null && userId != null)
            {
                var manager = Context.GetOwinContext().GetUserManager<ApplicationUserManager>();
                var result = manager.ConfirmEmail(userId, code);
                if (result.Succeeded)
                {
                    this.successPanel.Visible = true;

                    // Returning early skips the lines below that show the error panel.
                    return;
                }
            }

            this.successPanel.Visible = false;
            this.errorPanel.Visible = true;


        }
    }
}
