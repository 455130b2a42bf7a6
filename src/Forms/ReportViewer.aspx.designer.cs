namespace Re3ayaApp.Forms
{
    public partial class ReportViewer
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Stimulsoft.Report.Web.StiWebViewer StiWebViewer1;
    }
}
