namespace Re3ayaApp.Forms
{
    public partial class SiteMaster
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolderHead;

        protected global::System.Web.UI.WebControls.HiddenField HideUserID;

        protected global::System.Web.UI.WebControls.HiddenField HideDoctorID;

        protected global::System.Web.UI.WebControls.HiddenField HideHospitalID;

        protected global::System.Web.UI.WebControls.HiddenField HideUserName;

        protected global::System.Web.UI.WebControls.HiddenField DeviceId;

        protected global::System.Web.UI.WebControls.HiddenField DeviceKey;

        protected global::System.Web.UI.WebControls.HiddenField DeviceType;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolder1;

        protected global::System.Web.UI.WebControls.Label lblOriginalEmployee;

        protected global::System.Web.UI.WebControls.Label lblimpersonatedEmployee;

        protected global::System.Web.UI.WebControls.LinkButton lnkreturntoUser;

        protected global::System.Web.UI.WebControls.Literal hospitalLogo;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder MainContent;

        protected global::System.Web.UI.WebControls.ImageButton ibLogOutButton;

        protected global::System.Web.UI.WebControls.LinkButton lbLogOutButton;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder Footer;
    }
}
