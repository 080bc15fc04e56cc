// Stand-in for the quality agent (the maker's usage and error report sender) that the main program
// starts and asks to report at exit. No report service can be reached: see QualityAgentManager.cs.
namespace Valbeza.QualityAgentManager
{
    public interface IQualityAgentManager
    {
        bool IsReportSendingEnabled { get; set; }

        void SendReport();
    }
}
