/*
 * Async contract for the app's server calls: login, registration, password change, user-name and
 * agent-code lookups, PDFs, bank checks, policy numbers and submission, banners and a file read.
 * Every call returns a Task to await except hasDB, the only synchronous member; the online check
 * is itself async.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using PCLCrypto;

namespace MobileAgentPortal
{
    public interface IRestService
    {
        Task<AuthResponse> processLoginAsync(string agent, string pw);
        /// <summary>
        /// The overload adds the homeoffice flag, which the two-argument form omits.
        /// </summary>
        Task<AuthResponse> processLoginAsync(string agent, string pw, bool homeoffice);
        Task<apiResponse> ProccessRegisterAsync(string AgentCode, string FirstName, string LastName, string PW, string Last4SSN, DateTime DOB, string UserName);
        Task<apiResponse> ProccessChangePWAsync(string AgentCode, string PW, string Last4SSN, DateTime DOB, string UserName);
        Task<ViewPDFResponse> ProcessGetPDFAsync(string policyno);
        /// <summary>
        /// The caller supplies the uri, and additionalInfo defaults to empty.
        /// </summary>
        Task<string> ValidateBankAccount(string AccountNumb, string RoutingNumb, string uri, string additionalInfo = "");
        Task<string> SendNMIRequest(string docXML);
        Task<string> ProcessGetPolicyNumber(string ProductCode);
        Task<string> ProcessGetUserNameAsync(string AgentCode, string Last4SSN, DateTime DOB);
        Task<string> ProcessGetAgentCodeAsync(string lastname, string Last4SSN, DateTime DOB, string zip, string companycode);
        Task<int> DBConfigurationBuildAsync();
        Task<string> ProcessSubmitPoliciesAsync(string value, int AgentID, string apiKey);
        Boolean hasDB();
        Task<Boolean> isOnline();
        Task<List<GetBannersResponse>> GetBannerImagesAsync(string company);
        Task<List<GetConventionResponse>> ReadFileAsync();


    }
}
