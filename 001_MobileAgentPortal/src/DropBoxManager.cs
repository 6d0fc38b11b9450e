using System.Threading.Tasks;

namespace MobileAgentPortal
{
    /// <summary>
    /// Refreshes the product configuration from the portal.
    /// </summary>
    public static class DropBoxManager
    {
        /// <summary>
        /// Rebuilds the configuration database when asked to; the other flags keep the current
        /// files and saved data.
        /// </summary>
        public static async Task UpdateConfigurationData(bool replaceFiles, bool replaceSavedData, bool updateConfiguration)
        {
            if (updateConfiguration)
                await DRABEVOApp.RestService.DBConfigurationBuildAsync();
        }
    }
}
