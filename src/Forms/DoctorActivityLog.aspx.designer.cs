namespace Re3ayaApp.Forms
{
    public partial class DoctorActivityLog
    {
        protected global::System.Web.UI.WebControls.HiddenField HideCurrentUserID;
    }
}
