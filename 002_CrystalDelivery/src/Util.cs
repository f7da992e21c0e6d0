using System;
using System.Diagnostics;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDelivery
{
    class Util
    {
        /// <summary>
        /// The version of the report runtime this process uses: the file version of the loaded
        /// report engine assembly, or its assembly version when the file carries none. bits ("32"
        /// or "64") names the runtime the caller asks about; when this process runs with the
        /// other bitness, that is said beside the version.
        /// </summary>
        public string getRuntimeVersion(string bits)
        {
            var engine = typeof(ReportDocument).Assembly;
            string version = FileVersionInfo.GetVersionInfo(engine.Location).FileVersion;
            if (string.IsNullOrEmpty(version))
            {
                version = engine.GetName().Version.ToString();
            }

            string processBits = Environment.Is64BitProcess ? "64" : "32";
            if (bits != processBits)
            {
                version += " (" + processBits + "-bit runtime in use)";
            }
            return version;
        }
    }
}
