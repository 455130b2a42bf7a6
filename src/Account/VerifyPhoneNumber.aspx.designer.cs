namespace Re3ayaApp.Account
{
    public partial class VerifyPhoneNumber
    {
        protected global::System.Web.UI.WebControls.Literal ErrorMessage;

        protected global::System.Web.UI.WebControls.Literal SuccessMessage;

        protected global::System.Web.UI.WebControls.Literal PhoneNumber;

        protected global::System.Web.UI.WebControls.TextBox Code;
    }
}
