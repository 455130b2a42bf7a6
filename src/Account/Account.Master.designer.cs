namespace Re3ayaApp.Account
{
    public partial class Account
    {
        protected global::System.Web.UI.HtmlControls.HtmlLink style_components;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
    }
}
