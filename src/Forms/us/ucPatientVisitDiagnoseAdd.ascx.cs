/*
 * User control code-behind whose load handler does no server work.
 */
using System;

namespace Re3ayaApp.Forms.us
{
    public partial class ucPatientVisitDiagnoseAdd : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        
    }
}
