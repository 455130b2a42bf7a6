/*
 * Hosts five patient visit user controls and runs no server-side load logic.
 */
using System;

namespace Re3ayaApp.Forms
{
    public partial class ReceptionPatientManagementDemo : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
