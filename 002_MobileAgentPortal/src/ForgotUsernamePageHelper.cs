using System.Threading.Tasks;
using Xamarin.Auth;
using System;


namespace MobileAgentPortal
{
    /// <summary>
    /// Forgot Username Page Helper
    /// </summary>
    public static class ForgotUsernamePageHelper
    {

        #region Process Forgot Username 
        /// <summary>
        /// Process forgot username
        /// </summary>
        /// <returns>The username lookup result.</returns>
        /// <param name="AgentCode">Agent code.</param>
        /// <param name="Last4SSN">Last four digits of the SSN.</param>
        /// <param name="DOB">Date of birth.</param>
        /// <param name="restService">Rest service.</param>
        public async static Task<string> processForgotUserNameAsync(string AgentCode, string Last4SSN, DateTime DOB, IRestService restService)
        {

            // The lookup is done entirely by the service; this helper adds no validation of the
            // agent code, SSN digits or birth date, so empty or malformed values reach the back
            // end as given.
            return await restService.ProcessGetUserNameAsync(AgentCode, Last4SSN, DOB);

        }
        #endregion
      
    }
}
