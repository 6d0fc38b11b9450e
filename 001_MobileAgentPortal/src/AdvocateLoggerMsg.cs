/*
 * Plain data holders with no logic beyond a fixed tab delimiter: a log entry (time, severity,
 * type, message, agent code) and an FTP URL with credentials.
 */
using System;

namespace MobileAgentPortal
{
	public class LoggerMsg
	{
		public DateTime logDT {get; set;}
		public int logSeverity  { get; set; }
		public String logType { get; set; }
		public String logMessage  { get; set; }
		public String agentCode { get; set; }

      public String GetLogDelimiter()
      {
         return ("\t");
      }

	}
   public class FTPItem
   {
      public String URL { get; set; }
      public String UserName  { get; set; }
      public String Password { get; set; }

   }
}
