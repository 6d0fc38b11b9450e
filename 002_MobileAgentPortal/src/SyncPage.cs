/*
 * Shows the sync screen. When its callback fires, it rebuilds the database configuration, records
 * the sync time and moves on to the agent preferences page.
 */
using System;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Xamarin.Forms;
using MobileAgentPortal;
using Rg.Plugins.Popup.Services;

namespace MobileAgentPortal
{
    public class SyncPage : ContentPage
    {
        DBContentResponse _response = new DBContentResponse();
        public SyncPage(string html)
        {
            html = DRABEVOApp.SetLogoImageInHeader(html);
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "Sync");
        }

        protected async Task processGetDBConfigAsync()
        {
            await DRABEVOApp.RestService.DBConfigurationBuildAsync();
        }

        public async void processCallback(string data)
        {
            // The sync date is saved only after the configuration build finishes without throwing,
            // and it uses local time.
            await processGetDBConfigAsync();
            DRABEVOApp.LoginService.SaveSyncDate(DateTime.Now);
            Config config = new Config();
            // The preferences template is loaded here and handed to AgentPreferencesPage, which
            // fills in the state list and registers itself.
            var html = config.GetHtml("AgentPreferences");
            DeviceSpecificScreenNavigation.NavigateTo(new AgentPreferencesPage(html), Navigation);
        }
    }
}
