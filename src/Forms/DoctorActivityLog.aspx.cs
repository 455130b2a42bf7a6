/*
 * Page_Load is empty, so no code in this class writes the HideCurrentUserID hidden field declared
 * in the designer part.
 */
using Microsoft.AspNet.Identity;
using Re3ayaApp.Models;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Re3ayaApp.Forms
{
    public partial class DoctorActivityLog : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
          
        }
    }
}
