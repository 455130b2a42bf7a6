namespace Re3ayaApp.Forms
{
    public partial class ChangePassword
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.PlaceHolder successMessage;
        protected global::System.Web.UI.WebControls.Label CurrentPasswordLabel;
        protected global::System.Web.UI.WebControls.TextBox CurrentPassword;
        protected global::System.Web.UI.WebControls.Label NewPasswordLabel;
        protected global::System.Web.UI.WebControls.TextBox NewPassword;
        protected global::System.Web.UI.WebControls.Label ConfirmNewPasswordLabel;
        protected global::System.Web.UI.WebControls.TextBox ConfirmNewPassword;
        protected global::System.Web.UI.WebControls.Button btnChangePassword;
    }
}
