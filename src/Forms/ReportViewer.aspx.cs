/*
 * Shows a Stimulsoft report chosen by the query string. The constructor loads the report license
 * before any page event runs. Page_Load then loads the matching .mrt template and fills in its
 * parameters. Every failure is appended to a text log instead of reaching the user. The designer
 * event sends the viewer's current report to a designer page by name.
 */
using NLog;
using System;
using System.IO;
using System.Web;
using Microsoft.AspNet.Identity;
using Stimulsoft.Base;
using Stimulsoft.Report;
using Stimulsoft.Report.Web;
using System.Data.SqlClient;

namespace Re3ayaApp.Forms
{
    public partial class ReportViewer : System.Web.UI.Page
    {

      
        /// <summary>
        /// A new page object is built for each request, so the license is loaded on every request
        /// before Page_Load uses the report classes.
        /// </summary>
        public ReportViewer()
        {
            String licensePath = HttpContext.Current.Server.MapPath("license.key");

            StiLicense.LoadFromFile(licensePath);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // If "name" is missing, ToString throws NullReferenceException, which the catch
                // below writes to the log, and the viewer gets no report.
                string _reportName = Request.QueryString["name"].ToString();
                StiReport _stiReport = new StiReport();
                if (_reportName != null)
                    switch (_reportName)
                    {
                        // The template file name equals the report name, so
                        // "OutPatientMedicalReport" loads
                        // "~/Forms/mrtreports/OutPatientMedicalReport.mrt".
                        case "OutPatientMedicalReport":
                            // Convert.ToInt32 turns a missing transid into 0. Non-numeric text
                            // throws FormatException, which is logged.
                            int visitId = Convert.ToInt32(Request.QueryString["transid"]);
                            string path = Server.MapPath("~/Forms/mrtreports/" + _reportName + ".mrt");
                            _stiReport.Load(path);
                            _stiReport["@VisitID"] = visitId;
                            // Only this report gets the signed-in user's Identity id as a
                            // parameter.
                            _stiReport["@UserID"] = User.Identity.GetUserId();
                            StiWebViewer1.Report = _stiReport;
                            break;
                        case "OutPatientBarCode":
                             // This reuses the visitId and path variables declared in the first
                             // case, since both cases share the switch block's scope.
                             visitId = Convert.ToInt32(Request.QueryString["transid"]);
                            path = Server.MapPath("~/Forms/mrtreports/" + _reportName + ".mrt");
                            _stiReport.Load(path);
                            _stiReport["@VisitID"] = visitId;
                            StiWebViewer1.Report = _stiReport;
                            break;
                    }
            }
            catch (Exception ex)
            {
                Logtext(ex.Message);
            }
        }
     
        /// <summary>
        /// Response.Redirect ends the current response, so nothing after it in this request runs.
        /// </summary>
        protected void StiWebViewer1_DesignReport(object sender, StiReportDataEventArgs e)
        {
            StiReport report = e.Report;
            Response.Redirect($"ReportDesigner.aspx?report={report.ReportName}");
        }
        /// <summary>
        /// Appends one line of the form "&lt;local time&gt;, &lt;message&gt;" to ~/log/MapPath.txt
        /// and creates the folder and file first when they are missing.
        /// </summary>
        public void Logtext(string message)
        {
            string log = System.Web.Hosting.HostingEnvironment.MapPath("~/log");
            string logfilepath = System.Web.Hosting.HostingEnvironment.MapPath("~/log/MapPath.txt");
            if (!Directory.Exists(log))
            {
                Directory.CreateDirectory(log);
            }
            if (!File.Exists(logfilepath))
            {
                // Close releases the handle that File.Create opens, so the StreamWriter below can
                // open the same file.
                File.Create(logfilepath).Close();

            }
            using (StreamWriter sw = new StreamWriter(logfilepath, true))
            {
                string footer = DateTime.Now.ToString() + ", " + message;
                sw.WriteLine(footer);
            }
        }
    }
}
