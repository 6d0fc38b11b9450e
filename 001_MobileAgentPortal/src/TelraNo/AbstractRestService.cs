/*
 * An abstract base class wraps a portal's HTTP API for a mobile agent app. Each public call builds
 * a request object, serializes it to JSON with Newtonsoft, sends it with a fresh HttpClient
 * against TEST_URL or a caller-given address, and deserializes the reply. Subclasses supply the
 * platform pieces: the directory hasDB looks in, a hook most calls run just before sending, and
 * the DB configuration build. Failure handling varies by method: some return a default-constructed
 * object, some an "ERROR: " string, some throw. The generic GetURL/PostURL/PutURL path goes
 * through ProcessURL, which first probes reachability with isOnline and returns failures inside a
 * URLResult rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using MobileAgentPortal;
using Newtonsoft.Json;
using System.IO;
using Newtonsoft.Json.Serialization;
using System.Net;

namespace TelraNo
{
    /// <summary>
    /// Implements IRestService; a concrete subclass must provide the three abstract members before
    /// any of these calls can run.
    /// </summary>
    public abstract class AbstractRestService : IRestService
    {
        // PORTAL_API_URL points the app at another server; the portal's address stays the default.
        protected static readonly string TEST_URL = Environment.GetEnvironmentVariable("PORTAL_API_URL") ?? "https://portal-api.example";
        /// <summary>
        /// Milliseconds, so isOnline waits at most 10000 ms = 10 s for the probe request.
        /// </summary>
        protected const int TEN_SECS_TIMEOUT = 10000;
        /// <summary>
        /// File name that hasDB joins to the subclass's library path.
        /// </summary>
        protected const string SQL_LITE_FILENAME = "prodcfg.db3";

        protected static Regex _keyRx = new Regex(@"(([a-zA-Z_äöüÄÖÜß0-9\.]|(\s+))+)(\(\-\))?");
        protected static Regex _defaultValueRx = new Regex(@"\(N(\'.*\')\)");

        /// <summary>
        /// Implemented per platform; nothing in this class reads its int result.
        /// </summary>
        public abstract Task<int> DBConfigurationBuildAsync();
        /// <summary>
        /// Platform hook that most calls here invoke after setting BaseAddress and before sending
        /// the request.
        /// </summary>
        protected abstract void UpdateServerCertificateValidationCallback();
        /// <summary>
        /// Directory supplied by the subclass; hasDB combines it with SQL_LITE_FILENAME.
        /// </summary>
        protected abstract string getLibraryPath();
        /// <summary>
        /// True only when the file exists at the combined path, e.g. "/data/lib" gives
        /// "/data/lib/prodcfg.db3"; the file is not opened or checked for content.
        /// </summary>
        public Boolean hasDB()
        {
            string sqliteFilename = SQL_LITE_FILENAME;
            string libraryPath = getLibraryPath();
            string path = Path.Combine(libraryPath, sqliteFilename);
            Boolean retVal = false;
            if (File.Exists(path))
            {
                retVal = true;
            }

            return retVal;
        }
        /// <summary>
        /// On a non-success status the caller gets the freshly constructed AuthResponse; failures
        /// thrown by PostAsync itself, such as network errors, reach the caller.
        /// </summary>
        public async Task<AuthResponse> processLoginAsync(string agent, string pw)
        {

            AuthResponse result = new AuthResponse();

            using (var client = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(new AuthRequest { UserName = agent, Password = pw, apiKey = "YOUR_API_KEY" }), Encoding.UTF8, "application/json");
                client.BaseAddress = new Uri(TEST_URL);
                UpdateServerCertificateValidationCallback();
                var response = await client.PostAsync("/api/Membership/Authorize", content);
                if (response.IsSuccessStatusCode)
                {
                    string JsonContent = await response.Content.ReadAsStringAsync();
                    // Turns backing-field style names such as "<Name>k__BackingField" into "Name"
                    // so they bind to AuthResponse properties; any "<" or ">" inside values is
                    // stripped as well.
                    JsonContent = JsonContent.ToString().Replace("k__BackingField", "").Replace("<", "").Replace(">", "");
                    result = JsonConvert.DeserializeObject<AuthResponse>(JsonContent);
                }
            }

            return result;
        }

        /// <summary>
        /// Same request plus IsHomeOffice; unlike the two-argument overload, the reply text is
        /// deserialized without the backing-field rewrite.
        /// </summary>
        public async Task<AuthResponse> processLoginAsync(string agent, string pw, Boolean homeoffice)
        {

            AuthResponse result = new AuthResponse();

            using (var client = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(new AuthRequest { UserName = agent, Password = pw, apiKey = "YOUR_API_KEY", IsHomeOffice = homeoffice }), Encoding.UTF8, "application/json");
                client.BaseAddress = new Uri(TEST_URL);
                UpdateServerCertificateValidationCallback();
                var response = await client.PostAsync("/api/Membership/Authorize", content);
                if (response.IsSuccessStatusCode)
                {
                    string JsonContent = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<AuthResponse>(JsonContent);
                }
            }

            return result;
        }
        /// <summary>
        /// The result is the ExceptionMessage field of the server's reply; on a non-success status
        /// it is the initial ExceptionMessage of a new apiResponse.
        /// </summary>
        public async Task<string> ViewFileAsync(string policyno)
        {
            apiResponse result = new apiResponse();
            using (var client = new HttpClient())
            {
                var request = new ViewPDFRequest();
                request.policyno = policyno;
                request.apiKey = "YOUR_API_KEY";

                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                client.BaseAddress = new Uri(TEST_URL);
                UpdateServerCertificateValidationCallback();

                var response = await client.PostAsync("/api/GetPDF/ViewFile", content);
                if (response.IsSuccessStatusCode)
                {
                    string JsonContent = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<apiResponse>(JsonContent);
                }
            }

            return result.ExceptionMessage;
        }
        /// <summary>
        /// Same endpoint as ViewFileAsync, but the whole reply is returned as a ViewPDFResponse,
        /// and this method sends without calling the platform hook.
        /// </summary>
        public async Task<ViewPDFResponse> ProcessGetPDFAsync(string PolicyNo)
        {
            ViewPDFResponse retVal = new ViewPDFResponse();
            using (var client = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(new ViewPDFRequest { policyno = PolicyNo, apiKey = "YOUR_API_KEY" }), Encoding.UTF8, "application/json");
                client.BaseAddress = new Uri(TEST_URL);

                var response = await client.PostAsync("/api/GetPDF/ViewFile", content);
                if (response.IsSuccessStatusCode)
                {
                    string JsonContent = await response.Content.ReadAsStringAsync();
                    retVal = JsonConvert.DeserializeObject<ViewPDFResponse>(JsonContent);
                }
            }

            return retVal;
        }
        /// <summary>
        /// Get UserName By Submitting the following information. Non-Registered Contractors can use this method to 
        /// obtain a contractor username
        /// </summary>
        public async Task<string> ProcessGetUserNameAsync(string AgentCode, string Last4SSN, DateTime DOB)
        {
            // On success the server's ExceptionMessage is the result text; on failure "ERROR: " is
            // prefixed to the ExceptionMessage of the new apiResponse, because no body is read in
            // that branch.
            string retVal = "";

            apiResponse response = new apiResponse();
            using (var client = new HttpClient())
            {

                RegisterRequest request = new RegisterRequest();

                request.AgentNumber = AgentCode;
                request.apiKey = "YOUR_API_KEY";
                request.DOB = DOB;
                request.L4SSN = Last4SSN;


                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                client.BaseAddress = new Uri(TEST_URL);
                UpdateServerCertificateValidationCallback();

                var httpResponse = await client.PostAsync("/api/Membership/GetUserName", content);
                if (httpResponse.IsSuccessStatusCode)
                {
                    string JsonContent = await httpResponse.Content.ReadAsStringAsync();

                    response = JsonConvert.DeserializeObject<apiResponse>(JsonContent);
                    retVal = response.ExceptionMessage;
                }
                else
                {
                    retVal = "ERROR: " + response.ExceptionMessage;
                }
            }

            return retVal;

        }
        /// <summary>
        /// Follows ProcessGetUserNameAsync's result rules, but identifies the contractor by last
        /// name, zip and company code instead of an agent number.
        /// </summary>
        public async Task<string> ProcessGetAgentCodeAsync(string lastname, string Last4SSN, DateTime DOB, string zip, string companycode)
        {
            string retVal = "";

            apiResponse response = new apiResponse();
            using (var client = new HttpClient())
            {

                RegisterRequest request = new RegisterRequest();

                request.LastName = lastname;
                request.apiKey = "YOUR_API_KEY";
                request.DOB = DOB;
                request.L4SSN = Last4SSN;
                request.zip = zip;
                request.CompanyCode = companycode;


                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                client.BaseAddress = new Uri(TEST_URL);
                UpdateServerCertificateValidationCallback();

                var httpResponse = await client.PostAsync("/api/Membership/GetAgentCode", content);
                if (httpResponse.IsSuccessStatusCode)
                {
                    string JsonContent = await httpResponse.Content.ReadAsStringAsync();

                    response = JsonConvert.DeserializeObject<apiResponse>(JsonContent);
                    retVal = response.ExceptionMessage;
                }
                else
                {
                    retVal = "ERROR: " + response.ExceptionMessage;
                }
            }

            return retVal;

        }
        public async Task<apiResponse> ProccessRegisterAsync(string AgentCode, string FirstName, string LastName, string PW, string Last4SSN, DateTime DOB, string UserName)
        {
            // "#" becomes "|N|" and "&" becomes "|A|", e.g. "a#b&c" turns into "a|N|b|A|c"; a null
            // UserName or PW throws here before any request is made.
            UserName = UserName.Replace("#", "|N|").Replace("&", "|A|");
            PW = PW.Replace("#", "|N|").Replace("&", "|A|");


            // Returned as-is when the status is not a success, so callers get a new apiResponse
            // rather than an exception.
            apiResponse response = new apiResponse();
            using (var client = new HttpClient())
            {

                RegisterRequest request = new RegisterRequest();
                request.AgentNumber = AgentCode;
                request.FirstName = FirstName;
                request.LastName = LastName;
                request.L4SSN = Last4SSN;
                request.DOB = DOB;
                request.apiKey = "YOUR_API_KEY";
                request.UserName = UserName;
                request.PW = PW;

                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                client.BaseAddress = new Uri(TEST_URL);
                UpdateServerCertificateValidationCallback();

                var httpResponse = await client.PostAsync("/api/Membership/Register", content);
                if (httpResponse.IsSuccessStatusCode)
                {
                    string JsonContent = await httpResponse.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<apiResponse>(JsonContent);
                }
            }

            return response;
        }
        /// <summary>
        /// Unlike ProccessRegisterAsync, UserName and PW go out without the "#"/"&amp;"
        /// substitution.
        /// </summary>
        public async Task<apiResponse> ProccessChangePWAsync(string AgentCode, string PW, string Last4SSN, DateTime DOB, string UserName)
        {


            apiResponse response = new apiResponse();
            using (var client = new HttpClient())
            {
                ChangePWRequest request = new ChangePWRequest();
                request.AgentNumber = AgentCode;
                request.DOB = DOB;
                request.L4SSN = Last4SSN;
                request.apiKey = "YOUR_API_KEY";
                request.UserName = UserName;
                request.PW = PW;

                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                client.BaseAddress = new Uri(TEST_URL);
                UpdateServerCertificateValidationCallback();

                var httpResponse = await client.PostAsync("/api/Membership/ChangePW", content);
                if (httpResponse.IsSuccessStatusCode)
                {
                    string JsonContent = await httpResponse.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<apiResponse>(JsonContent);
                }
            }

            return response;
        }
        /// <summary>
        /// Uses the caller's apiKey rather than a fixed one; a non-success status throws, with the
        /// response's ToString text in the message.
        /// </summary>
        public async Task<string> ProcessSubmitPoliciesAsync(string PolicyObjectString, int AgentID, string apiKey)
        {


            string retVal = string.Empty;
            using (var submitClient = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(new SubmitRequest { AgentID = AgentID, PolicyObjectString = PolicyObjectString, apiKey = apiKey }), Encoding.UTF8, "application/json");

                submitClient.BaseAddress = new Uri(TEST_URL);
                // Five minutes, TimeSpan(0, 5, 0) = 300 s, replacing HttpClient's default 100 s
                // limit for this upload.
                submitClient.Timeout = new System.TimeSpan(0, 5, 0);
                UpdateServerCertificateValidationCallback();
                var response = await submitClient.PostAsync("/api/Submit/SubmitPolicies", content);
                if (response.IsSuccessStatusCode)
                {
                    string JsonContent = await response.Content.ReadAsStringAsync();

                    // The body must be a JSON string literal, e.g. "\"OK\"" yields OK; plain
                    // unquoted text fails to deserialize and throws.
                    retVal = JsonConvert.DeserializeObject<string>(JsonContent);

                }
                else
                {
                    throw new Exception("ProcessSubmitPoliciesAsync - " + response.ToString());
                }
            }

            return retVal;

        }

        /// <summary>
        /// Probes TEST_URL with a GET and reports true only when a status of exactly 200 arrives
        /// within TEN_SECS_TIMEOUT.
        /// </summary>
        public async Task<Boolean> isOnline()
        {

            var isLive = true;
            Task timeoutTask = Task.Delay(TEN_SECS_TIMEOUT); // amount of time you want for timeout.
            using (var client = new HttpClient())
            {
                Task<HttpResponseMessage> getItemsTask = client.GetAsync(TEST_URL);

                // Whichever task finishes first ends this wait. After a timeout the method returns
                // at once, and disposing the client abandons the pending request.
                await Task.WhenAny(new Task[] { timeoutTask, getItemsTask }); // Wait until either task has completed.
                // Checked after the wait returns, so if the delay has finished the result is false
                // even when the request also completed by then.
                if (timeoutTask.IsCompleted)
                {
                    isLive = false; // Timeout task completed before http task.
                    return isLive;
                }

                try
                {
                    HttpResponseMessage resp = await getItemsTask;
                    // An exact 200 check, so a success code such as 204 is reported as offline.
                    if (((Int32)resp.StatusCode) != 200)
                    {
                        isLive = false;
                    }
                }
                catch
                {
                    // A faulted or cancelled request counts as offline rather than letting the
                    // exception escape.
                    isLive = false;
                }


                return isLive;
            }
        }

        /// <summary>
        /// Chooses the verb ProcessURL uses.
        /// </summary>
        protected enum HTTP_Type
        {
            GET,
            POST,
            PUT
        }
        /// <summary>
        /// Checks run in order: null URL, then empty or whitespace URL, then isOnline, then the
        /// request. isOnline probes TEST_URL, not url. The body lands in result.html only on a
        /// success status.
        /// </summary>
        protected async Task<URLResult> ProcessURL(string url, HTTP_Type type, HttpContent content)
        {
            URLResult result = new URLResult();
            string exceptionMsg = string.Empty;

            try
            {
                if (url != null)
                {
                    if (url.Trim().Length > 0)
                    {
                        if (await this.isOnline())
                        {
                            // From MSDN...
                            // """
                            // Any instance members are not guaranteed to be thread safe.
                            // The static methods are threadsafe.
                            // """
                            using (var client = new HttpClient())
                            {
                                // url serves as both BaseAddress and request URI, so it must be
                                // absolute; a relative one throws UriFormatException here, which
                                // the outer catch stores in result.error.
                                client.BaseAddress = new Uri(url);

                                UpdateServerCertificateValidationCallback();

                                HttpResponseMessage response = null;
                                switch (type)
                                {
                                    case HTTP_Type.GET:
                                        response = await client.GetAsync(url);
                                        break;

                                    case HTTP_Type.POST:
                                        response = await client.PostAsync(url, content);
                                        break;

                                    case HTTP_Type.PUT:
                                        response = await client.PutAsync(url, content);
                                        break;

                                    default:
                                        // Reached only by an integer cast outside the three
                                        // defined values; the outer catch stores the exception in
                                        // result.error.
                                        throw new Exception("Invalid HTTP type: " + type.ToString());
                                }

                                if (response.IsSuccessStatusCode)
                                {
                                    string html = await response.Content.ReadAsStringAsync();
                                    result.html = html;
                                }
                                else
                                {
                                    System.Net.HttpStatusCode code = response.StatusCode;
                                    // For example a 404 gives "NotFound : Not Found", with the
                                    // reason phrase as the server sent it.
                                    exceptionMsg = code.ToString() + " : " + response.ReasonPhrase;
                                }
                            }
                        }
                        else
                        {
                            exceptionMsg = "The system is not online.  Please try again later.";
                        }
                    }
                    else
                    {
                        exceptionMsg = "Error: Empty URL String.";
                    }
                }
                else
                {
                    exceptionMsg = "Error: Null URL String.";
                }
            }
            catch (Exception exce)
            {
                // A thrown exception takes precedence, so the message-based error below is not
                // applied after it.
                result.error = exce;
            }

            // When nothing was thrown but a message was set, e.g. a blank URL, the message is
            // wrapped in an Exception so callers only need to check result.error.
            if (result.error == null && exceptionMsg != string.Empty)
            {
                result.error = new Exception(exceptionMsg);
            }

            return result;
        }
        /// <summary>
        /// Method used to retrieve the list of daily banners
        /// </summary>
        public async Task<List<GetBannersResponse>> GetBannerImagesAsync(string company)
        {
            // company is appended to the query string as given, without URL-encoding; a
            // non-success status returns the empty list, and a body of "null" yields null.
            List<GetBannersResponse> Returnresponse = new List<GetBannersResponse>();
            using (var client = new HttpClient())
            {
                GetBannersResponse response = new GetBannersResponse();
                var content = new StringContent(JsonConvert.SerializeObject(response), Encoding.UTF8, "application/json");
                client.BaseAddress = new Uri(TEST_URL);
                UpdateServerCertificateValidationCallback();
                var apiResponse = await client.GetAsync("/api/Banner/GetBanners?company=" + company);
                if (apiResponse.IsSuccessStatusCode)
                {
                    string JsonContent = await apiResponse.Content.ReadAsStringAsync();

                    Returnresponse = JsonConvert.DeserializeObject<List<GetBannersResponse>>(JsonContent);
                }
                else
                {
                    string strResult = "ERROR: " + (Returnresponse.Count > 0 ? Returnresponse[0].ExceptionMessage : string.Empty);
                }
            }
            return Returnresponse;
        }
        /// <summary>
        /// Method used to retrieve the list of conventions
        /// </summary>
        public async Task<List<GetConventionResponse>> ReadFileAsync()
        {

            // A body of "null" deserializes to null, replacing the empty list.
            List<GetConventionResponse> response = new List<GetConventionResponse>();
            using (var client = new HttpClient())
            {
                GetConventionResponse request = new GetConventionResponse();

                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                // This call targets TEST_URL, and any non-success status throws.
                client.BaseAddress = new Uri(TEST_URL);
                UpdateServerCertificateValidationCallback();

                var apiResponse = await client.GetAsync("/api/Banner/ReadFile");
                if (apiResponse.IsSuccessStatusCode)
                {
                    string JsonContent = await apiResponse.Content.ReadAsStringAsync();

                    response = JsonConvert.DeserializeObject<List<GetConventionResponse>>(JsonContent);
                }
                else
                {
                    throw new Exception("ReadFileAsync - " + apiResponse.ToString());
                }
            }

            return response;

        }

        /// <summary>
        /// Returns the empty string on a non-success status; like ProcessGetPDFAsync it sends
        /// without calling the platform hook.
        /// </summary>
        public async Task<string> ProcessGetPolicyNumber(string ProductCode)
        {


            using (var submitClient = new HttpClient())
            {
                string result = string.Empty;
                var content = new StringContent(JsonConvert.SerializeObject(new GetPolicyNumberRequest { productCode = ProductCode, apiKey = "YOUR_API_KEY" }), Encoding.UTF8, "application/json");

                submitClient.BaseAddress = new Uri(TEST_URL);
                var response = await submitClient.PostAsync("/api/Submit/GetPolicyNumber", content);
                if (response.IsSuccessStatusCode)
                {
                    string JsonContent = await response.Content.ReadAsStringAsync();
                    // The body must be a JSON string literal for this to succeed.
                    result = JsonConvert.DeserializeObject<string>(JsonContent);
                }

                return result;
            }
        }


        /// <summary>
        /// Returns the raw response body without deserializing it: the fixed invalid-banking
        /// message if sending throws, or an empty string on a non-success status.
        /// </summary>
        public async Task<string> ValidateBankAccount(string AccountNumb, string RoutingNumb, string uri,string additionalInfo = "")
        {
            string strResult = string.Empty;
            string routeUri = @"/api/account-validation";           
                
                // Parsed outside the try, so a malformed uri throws UriFormatException to the
                // caller instead of producing the banking message.
                Uri bankValidationUnit = new Uri(uri);
                string FullUri = uri + routeUri;
            // Null account, routing or additionalInfo values are sent as empty strings, never as
            // JSON null.
            string Content = JsonConvert.SerializeObject(new { accountNumber = AccountNumb ?? string.Empty, routingNumber = RoutingNumb ?? string.Empty, additionalInfo = additionalInfo ?? string.Empty });
               
            using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(FullUri);

                    UpdateServerCertificateValidationCallback();

                    try
                    {
                        HttpResponseMessage response = await client.PostAsync(FullUri, new StringContent(Content, Encoding.UTF8, "application/json"));

                        if (response.IsSuccessStatusCode)
                        {
                            string html = await response.Content.ReadAsStringAsync();
                            strResult = html;
                        }
                    }
                    catch (Exception)
                    {
                        strResult = "The banking information entered is invalid. Please verify the information and try again. ";                        
                    }
                }

          

            return strResult;

        }



            /// <summary>
            /// Posts the caller's XML unchanged as text/xml to a fixed external endpoint and
            /// expects a JSON string literal back; any non-success status throws.
            /// </summary>
            public async Task<string> SendNMIRequest(string docXML)
        {
            string retVal = string.Empty;
            using (var client = new HttpClient())
            {                
                var content = new StringContent(docXML, Encoding.UTF8, "text/xml");

                string uri = "https://secure.nmi.com/api/v2/three-step";
                client.BaseAddress = new Uri(uri);
                UpdateServerCertificateValidationCallback();
                var response = await client.PostAsync(uri, content);
                if (response.IsSuccessStatusCode)
                {
                    string JsonContent = await response.Content.ReadAsStringAsync();

                    retVal= JsonConvert.DeserializeObject<string>(JsonContent);

                }
                else
                {
                    throw new Exception("SendNMIRequest - " + response.ToString());
                }
            }

            return retVal;

        }



        /// <summary>
        /// GET sends no body, so null content is passed to ProcessURL.
        /// </summary>
        public async Task<URLResult> GetURL(string url)
        {
            URLResult retVal = await this.ProcessURL(url, HTTP_Type.GET, null);
            return retVal;
        }

        /// <summary>
        /// Caller-built content is passed through unchanged; all error reporting comes back in the
        /// URLResult.
        /// </summary>
        public async Task<URLResult> PostURL(string url, HttpContent content)
        {
            URLResult retVal = await this.ProcessURL(url, HTTP_Type.POST, content);
            return retVal;
        }

        /// <summary>
        /// Same as PostURL but with PUT; the content is passed through unchanged.
        /// </summary>
        public async Task<URLResult> PutURL(string url, HttpContent content)
        {
            URLResult retVal = await this.ProcessURL(url, HTTP_Type.PUT, content);
            return retVal;
        }

    }
}
