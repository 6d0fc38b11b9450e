/*
 * Passes an agent's password change, with the identity details it needs, to the REST service and
 * returns that service's response unchanged.
 */
using System;
using System.Threading.Tasks;

namespace MobileAgentPortal
{
    public static class ChangePWPageHelper
    {
        public static async Task<apiResponse> processChangePWAsync(string AgentCode, string PW, string Last4SSN, DateTime DOB, string UserName, IRestService restService)
        {
            var result = await restService.ProccessChangePWAsync(AgentCode, PW, Last4SSN, DOB, UserName);
            return result;
        }
    }
}
