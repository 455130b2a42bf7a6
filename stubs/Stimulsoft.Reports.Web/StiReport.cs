// Plain stand-in for Stimulsoft.Report.StiReport, as src/Forms/ReportViewer.aspx.cs uses it: new
// StiReport(), report["@Name"] = value (report variables), Load(path) and ReportName. It reads no
// report template and renders nothing.
using System.Collections.Generic;
using System.IO;

namespace Stimulsoft.Report
{
    public class StiReport
    {
        private readonly Dictionary<string, object> _variables = new Dictionary<string, object>();

        /// <summary>Sets a report variable.</summary>
        public object this[string name]
        {
            set { _variables[name] = value; }
        }

        /// <summary>Records the template's path; its name becomes ReportName. The file is not read.</summary>
        public void Load(string path)
        {
            ReportName = Path.GetFileNameWithoutExtension(path);
        }

        public string ReportName { get; set; }
    }
}
