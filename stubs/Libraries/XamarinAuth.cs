// Stand-in for Xamarin.Auth (not served by any registry): Account and an AccountStore kept in a
// JSON file in the app's folder (the Personal folder), one list of accounts per service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Xamarin.Auth
{
    public class Account
    {
        public Account()
        {
            Properties = new Dictionary<string, string>();
        }

        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; set; }
    }

    public class AccountStore
    {
        private static readonly object fileLock = new object();

        public static AccountStore Create()
        {
            return new AccountStore();
        }

        private static string StorePath(string serviceId)
        {
            // Accounts go to a plain JSON file in the Personal folder, one file per service id,
            // whereas Xamarin.Auth itself keeps them in the platform's protected store, such as
            // the iOS Keychain.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "accounts." + serviceId + ".json");
        }

        public List<Account> FindAccountsForService(string serviceId)
        {
            lock (fileLock)
            {
                string path = StorePath(serviceId);
                return File.Exists(path) ? JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(path)) : new List<Account>();
            }
        }

        public void Save(Account account, string serviceId)
        {
            lock (fileLock)
            {
                var accounts = FindAccountsForService(serviceId).Where(a => a.Username != account.Username).ToList();
                accounts.Add(account);
                File.WriteAllText(StorePath(serviceId), JsonConvert.SerializeObject(accounts));
            }
        }

        public void Delete(Account account, string serviceId)
        {
            lock (fileLock)
            {
                var accounts = FindAccountsForService(serviceId).Where(a => a.Username != account.Username).ToList();
                File.WriteAllText(StorePath(serviceId), JsonConvert.SerializeObject(accounts));
            }
        }
    }
}
