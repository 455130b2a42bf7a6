/*
 * Handles the password-change button. When page validation passes, it asks the Identity user
 * manager from the OWIN context to change the signed-in user's password from the CurrentPassword
 * value to the NewPassword value. On success it signs the user in again with a session-only cookie
 * and shows the success placeholder. On failure it hides that placeholder and passes the
 * IdentityResult to AddErrors, so each error message appears as a failed validator.
 */
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Re3ayaApp.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Re3ayaApp.Forms
{
    public partial class ChangePassword : System.Web.UI.Page
    {
        protected void ChangePassword_Click(object sender, EventArgs e)
        {
            // When any validator on the page has failed, the click does nothing and no password
            // change is attempted.
            if (IsValid)
            {
                var manager = Context.GetOwinContext().GetUserManager<ApplicationUserManager>();
                var signInManager = Context.GetOwinContext().Get<ApplicationSignInManager>();
                IdentityResult result = manager.ChangePassword(User.Identity.GetUserId(), CurrentPassword.Text, NewPassword.Text); //CurrentPassword is a text box Control 

                if (result.Succeeded)
                {
                    using (Re3ayaDB _db = new Re3ayaDB())
                    {
                        string _currentUserId = User.Identity.GetUserId();
                        _db.AspNetUsers.Single(r => r.Id == _currentUserId);
                        _db.SaveChanges();
                    }
                    // Reloads the user after the change so the new sign-in is built from the
                    // stored record. isPersistent false limits the cookie to the browser session.
                    var user = manager.FindById(User.Identity.GetUserId());
                    signInManager.SignIn(user, isPersistent: false, rememberBrowser: false);
                    successMessage.Visible = true;
                }
                else
                {
                    successMessage.Visible = false;
                    AddErrors(result);
                }
            }
        }
        /// <summary>
        /// Adds each Identity error as a failed validator, so the page's validation summary shows it.
        /// </summary>
        private void AddErrors(IdentityResult result)
        {
            foreach (string error in result.Errors)
            {
                Validators.Add(new CustomValidator { IsValid = false, ErrorMessage = error });
            }
        }
    }
}
