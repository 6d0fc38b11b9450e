namespace MobileAgentPortal
{
    public static class Constants
    {
        /// <summary>
        /// The type written with each log line.
        /// </summary>
        public enum LogMsgType
        {
            INFORMATION,
            Error,
            PolicySubmission
        }
    }
}
