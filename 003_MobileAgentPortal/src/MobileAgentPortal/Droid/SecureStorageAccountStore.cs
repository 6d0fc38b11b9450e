using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Auth;

namespace MobileAgentPortal.Droid
{
    /// <summary>
    /// The app's saved sign-ins, kept in the device's account store for a service.
    /// </summary>
    public static class SecureStorageAccountStore
    {
        public static Task SaveAsync(Account account, string serviceId)
        {
            AccountStore.Create().Save(account, serviceId);
            return Task.CompletedTask;
        }

        public static Task<List<Account>> FindAccountsForServiceAsync(string serviceId)
        {
            return Task.FromResult(AccountStore.Create().FindAccountsForService(serviceId));
        }

        /// <summary>
        /// Loads the saved sign-ins into DRABEVOApp.LoginStore; true when there is one.
        /// </summary>
        public static async Task<bool> GetAccountsForServiceAsync(string serviceId)
        {
            DRABEVOApp.LoginStore = await FindAccountsForServiceAsync(serviceId);
            return DRABEVOApp.LoginStore.Count > 0;
        }
    }
}
