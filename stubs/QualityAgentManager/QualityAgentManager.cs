// Stand-in for the quality agent (the maker's usage and error report sender). It keeps the opt-in
// state that the program sets from the licence and the user's choice, and counts the reports the
// program asked for while sending was on; it sends nothing, as no report service can be reached.
using System;

namespace Valbeza.QualityAgentManager
{
    public class QualityAgentManager : IQualityAgentManager
    {
        public QualityAgentManager(string installDirectory)
        {
            InstallDirectory = installDirectory;
        }

        /// <summary>The program's folder, where the agent would be found.</summary>
        public string InstallDirectory { get; private set; }

        public bool IsReportSendingEnabled { get; set; }

        /// <summary>The reports asked for while sending was on.</summary>
        public int ReportsRequested { get; private set; }

        public void SendReport()
        {
            if (IsReportSendingEnabled)
                ReportsRequested++;
        }
    }
}
