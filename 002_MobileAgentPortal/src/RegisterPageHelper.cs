using TelraNo;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace MobileAgentPortal
{
    public static class RegisterPageHelper
    {
        public static async Task<apiResponse> processRegisterAsync(JObject jObject, IRestService restService)
        {
            string fn = (string)(string)jObject["FirstName"];
            string ln = (string)(string)jObject["LastName"];
            string a = (string)(string)jObject["AgentNumber"];
            string ssn_part = (string)(string)jObject["L4SSN"];
            
            //if the dob is empty, set a default
            string dob_str = (string)(string)jObject["DOB"];
            // An empty date of birth is replaced with a fixed placeholder date so DateTime.Parse
            // does not throw; a null or malformed value still throws.
            if ((string)(string)jObject["DOB"] == "")
                dob_str = "01/01/1900"; // this may be corrected by the UI

            // Parsing uses the current culture, so the month/day order of the input must match the
            // device settings.
            DateTime d = DateTime.Parse(dob_str);

            string nu = (string)(string)jObject["UserName"];
            string np = (string)(string)jObject["pw"];
            string av_states = string.Empty; // registration now gets the states from document library

            return await restService.ProccessRegisterAsync(a, fn, ln, np, ssn_part, d, nu);           
        }
    }
}
