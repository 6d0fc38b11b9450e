using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TelraNo;

namespace MobileAgentPortal.Droid
{
    /// <summary>
    /// The portal's REST API on Android.
    /// </summary>
    public class RestService_Android : AbstractRestService
    {
        /// <summary>
        /// Fetches the product configuration database from the portal and puts it in place of
        /// the device's copy; returns its size in bytes.
        /// </summary>
        public override async Task<int> DBConfigurationBuildAsync()
        {
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(TEST_URL);
                UpdateServerCertificateValidationCallback();
                var response = await client.GetAsync("/api/Sync/GetConfiguration");
                response.EnsureSuccessStatusCode();

                DBContentResponse content = JsonConvert.DeserializeObject<DBContentResponse>(await response.Content.ReadAsStringAsync());
                if (!content.Success || content.file == null)
                    throw new Exception("DBConfigurationBuildAsync - " + content.ExceptionMessage);

                DRABEVOApp.Database.ReplaceDatabase(content.file);
                return content.file.Length;
            }
        }

        /// <summary>
        /// Certificates are checked by the platform's own validation.
        /// </summary>
        protected override void UpdateServerCertificateValidationCallback()
        {
            ServicePointManager.ServerCertificateValidationCallback = null;
        }

        protected override string getLibraryPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }
    }
}
