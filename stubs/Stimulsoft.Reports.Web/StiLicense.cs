// Plain stand-in for Stimulsoft.Base.StiLicense, as src/Forms/ReportViewer.aspx.cs calls it:
// StiLicense.LoadFromFile(Server.MapPath("license.key")). The licence check stays in force: this
// stand-in only records whether a licence file was given and exists. It cannot verify a key, so
// the product stays unlicensed whatever the file holds, and nothing here makes or skips a key.
using System.IO;

namespace Stimulsoft.Base
{
    public static class StiLicense
    {
        /// <summary>Records the licence file; its contents are not read or trusted.</summary>
        public static void LoadFromFile(string path)
        {
            LicenseFileFound = !string.IsNullOrEmpty(path) && File.Exists(path);
        }

        /// <summary>Whether the last LoadFromFile was given a file that exists.</summary>
        internal static bool LicenseFileFound { get; private set; }

        /// <summary>Always false: no key can be verified by this stand-in.</summary>
        internal static bool IsLicensed { get { return false; } }
    }
}
