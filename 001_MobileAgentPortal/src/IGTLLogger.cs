/*
 * Log-file contract keyed by date and agent code: write by severity, read text back, clear by age.
 */
using System;

namespace MobileAgentPortal
{
    public interface IGTLLogger
    {
        bool ClearLogFiles(int daysBack);
        string GetLogFileName(DateTime dt, string agentCode);
        bool WriteToLogFile(LoggerMsg msg, int LogSeverity);
        string BuildLogMessage(LoggerMsg msg);
        string GetLogText(DateTime dt, string agentCode);
    }
}
