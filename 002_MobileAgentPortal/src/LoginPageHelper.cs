using System.Threading.Tasks;
using Xamarin.Auth;
using System;


namespace MobileAgentPortal
{
    /// <summary>
    /// Login Page Helper
    /// </summary>
    public class LoginPageHelper
    {

        #region Process Login 
        /// <summary>
        /// Process login
        /// </summary>
        /// <returns>The login async.</returns>
        /// <param name="username">Username.</param>
        /// <param name="pw">Pw.</param>
        /// <param name="restService">Rest service.</param>
        public async static Task<AuthResponse> processLoginAsync(string username, string pw, IRestService restService)
        {

            // Both overloads only pass their arguments through; the returned AuthResponse comes
            // unchanged from the service.
            return await restService.processLoginAsync(username, pw);
            
        }

        /// <summary>
        /// Same as the overload above, but the homeoffice flag is forwarded so the service can
        /// choose a different sign-in route.
        /// </summary>
        public static async Task<AuthResponse> processLoginAsync(string username, string pw, IRestService restService, bool homeoffice)
        {
                return await restService.processLoginAsync(username, pw, homeoffice);

        }
        #endregion
    }
}
