/*
 * Page code-behind whose load handler does no server-side work.
 */
using System;

namespace Re3ayaApp.Forms
{
    public partial class UserManagement : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
