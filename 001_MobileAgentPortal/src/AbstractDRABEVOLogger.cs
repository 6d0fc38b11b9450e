using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MobileAgentPortal
{
    /// <summary>
    /// Writes the app's log, one file a day in the platform's library folder; the platform
    /// supplies the file access.
    /// </summary>
    public abstract class AbstractDRABEVOLogger : IGTLLogger
    {
        protected abstract string getLibraryPath();
        protected abstract bool fileExists(string path);
        protected abstract string fileReadAllText(string path);
        protected abstract void fileAppendAllText(string path, string contents);
        protected abstract void deleteLogFiles(string path, List<string> files2keep);

        /// <summary>
        /// Keeps the files of today and the daysBack - 1 days before; 0 removes them all.
        /// </summary>
        public bool ClearLogFiles(int daysBack)
        {
            List<string> files2keep = Enumerable.Range(0, Math.Max(daysBack, 0))
                .Select(d => GetLogFileName(DateTime.Today.AddDays(-d), string.Empty)).ToList();
            deleteLogFiles(getLibraryPath(), files2keep);
            return true;
        }

        /// <summary>
        /// One file a day for every agent; each line names its agent.
        /// </summary>
        public string GetLogFileName(DateTime dt, string agentCode)
        {
            return Path.Combine(getLibraryPath(), dt.ToString("yyyyMMdd") + "_drabevoLog.txt");
        }

        public bool WriteToLogFile(LoggerMsg msg, int LogSeverity)
        {
            fileAppendAllText(GetLogFileName(msg.logDT, msg.agentCode), BuildLogMessage(msg) + Environment.NewLine);
            return true;
        }

        public string BuildLogMessage(LoggerMsg msg)
        {
            string d = msg.GetLogDelimiter();
            return msg.logDT.ToString("yyyy-MM-dd HH:mm:ss") + d + msg.logType + d + msg.agentCode + d + msg.logMessage;
        }

        public string GetLogText(DateTime dt, string agentCode)
        {
            string path = GetLogFileName(dt, agentCode);
            return fileExists(path) ? fileReadAllText(path) : string.Empty;
        }
    }
}
