// Plain stand-in for Stimulsoft.Report.Web.StiWebViewer and StiReportDataEventArgs, as
// src/Forms/ReportViewer.aspx(.cs) uses them: a web control with a Report property and a
// DesignReport event (wired in markup). Without a licence no report is shown, and this stand-in is
// never licensed (see Stimulsoft.Base.StiLicense), so it renders only a message saying so.
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Stimulsoft.Base;

namespace Stimulsoft.Report.Web
{
    public class StiReportDataEventArgs : EventArgs
    {
        public StiReportDataEventArgs(StiReport report)
        {
            Report = report;
        }

        public StiReport Report { get; private set; }
    }

    public delegate void StiReportDataEventHandler(object sender, StiReportDataEventArgs e);

    public class StiWebViewer : WebControl
    {
        public StiReport Report { get; set; }

#pragma warning disable 67 // never raised: there is no design button without a report
        public event StiReportDataEventHandler DesignReport;
#pragma warning restore 67

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!StiLicense.IsLicensed)
                writer.Write(HttpUtility.HtmlEncode("No report can be shown: the report viewer has no licence."));
        }
    }
}
