/*
 * Stores and reads saved sign-in records for the service key "MobileAP" as Xamarin.Auth accounts.
 * Most reads use the cached list in DRABEVOApp.LoginStore and match usernames case-insensitively,
 * while FindSavedAccounts queries secure storage directly. Writes change an Account's Properties
 * dictionary and save it through SecureStorageAccountStore.SaveAsync, queued on the main thread,
 * so a save completes after the method returns. The dictionary holds Password, Key, loginDate,
 * touchID, agentcode, DisplayName, syncDate and VersionReleaseDate. Many methods act only on the
 * first stored account and treat it as the current login.
 */
using MobileAgentPortal.Droid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Forms;
using TelraNo;

namespace MobileAgentPortal.Droid
{
    public class LoginStoreAndroid : ILoginStoreService
    {
        public LoginStoreAndroid()
        {
        }

        /// <summary>
        /// The saved sign-ins, read before the caller goes on.
        /// </summary>
        private static List<Account> FindSavedAccounts()
        {
            // Task.Run moves the async lookup off the calling thread before blocking on the
            // result. A UI-thread caller therefore does not wait on a continuation that needs that
            // same thread.
            return Task.Run(() => SecureStorageAccountStore.FindAccountsForServiceAsync("MobileAP")).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Updates the matching record or creates one, using aduser as the username. It returns the
        /// previously stored Key for an existing record, or the new key for a new one. With an
        /// empty userName or password nothing is saved and an empty string is returned.
        /// </summary>
        public string SaveLogin(string userName, string password, string key, string touchID, string aduser, string DisplayName = "")
        {
            string retVal = string.Empty;
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
            {
                
               List<Account> acctList = DRABEVOApp.LoginStore;
               Account acct = null;
               if (acctList != null)
               {
                    //  First search for the AD user...otherwise default back to the encrypted agent code.  If the user is trying to login 
                    //  for the first time they will not have an AD user record so this prevents them from have to log in multiple times.
                    acct = acctList.Where(a => a.Username.ToUpper() == aduser.ToUpper()).FirstOrDefault();
                    // A record whose Username equals the agent code is found here and renamed to
                    // aduser below.
                    if (acct == null) acct = acctList.Where(a => a.Username.ToUpper() == userName.ToUpper()).FirstOrDefault();
               }
               
                if (acct != null)
                {
                    acct.Username = aduser;
                    // The old Key is read before it is overwritten so the caller gets the previous
                    // value. A record without a Key property throws KeyNotFoundException here.
                    retVal = acct.Properties["Key"];
                    acct.Properties["Password"] = password;
                    acct.Properties["Key"] = key;
                    acct.Properties["loginDate"] = DateTime.Now.ToString();
                    acct.Properties["touchID"] = touchID;
                    // The agent code is kept beside the aduser username so GetStoredAgentCode can
                    // return it.
                    if (!acct.Properties.ContainsKey("agentcode")) acct.Properties.Add("agentcode", userName);
                    else acct.Properties["agentcode"] = userName;
                    // The save is queued and not awaited. The cached LoginStore entry changes at
                    // once, and secure storage is written later on the main thread.
                    Device.BeginInvokeOnMainThread(async () =>
                      {
                          await SecureStorageAccountStore.SaveAsync(acct, "MobileAP");
                      });
                }
                else
                {
                    retVal = key;
                    Account user = new Account
                    {
                        Username = aduser
                    };
                    user.Properties.Add("Password", password);
                    user.Properties.Add("Key", key);
                    user.Properties.Add("loginDate", DateTime.Now.ToString());
                    user.Properties.Add("touchID", touchID);
                    user.Properties.Add("agentcode", userName);
                    Device.BeginInvokeOnMainThread(async () =>
                      {
                         await SecureStorageAccountStore.SaveAsync(user, "MobileAP");
                      });
                }
            }
            // LoginKey is set even when nothing was saved, so GetKey returns the key from the last
            // call.
            DRABEVOApp.LoginKey = key;
            return retVal;
        }

        /// <summary>
        /// Follows the overload above, but takes the agent code and display name from an
        /// AuthResponse and also stores DisplayName. It does not set LoginKey.
        /// </summary>
        public string SaveLogin(AuthResponse authResp, string password, string key, string touchID, string aduser)
        {
            string retVal = string.Empty;
            if (!string.IsNullOrEmpty(authResp.AgentCode) && !string.IsNullOrEmpty(password))
            {
                AccountStore.Create();
                List<Account> acctList = DRABEVOApp.LoginStore;
                Account acct = null;
                if (acctList != null)
                {
                     acct = acctList.Where(a => a.Username.ToUpper() == aduser.ToUpper()).FirstOrDefault();
                    if (acct == null) acct = acctList.Where(a => a.Username.ToUpper() == authResp.AgentCode.ToUpper()).FirstOrDefault();
                }

                if (acct != null)
                {
                    acct.Username = aduser;
                    retVal = acct.Properties["Key"];
                    acct.Properties["Password"] = password;
                    acct.Properties["Key"] = key;
                    acct.Properties["loginDate"] = DateTime.Now.ToString();
                    acct.Properties["touchID"] = touchID;
                    if (!acct.Properties.ContainsKey("agentcode")) acct.Properties.Add("agentcode", authResp.AgentCode);
                    else acct.Properties["agentcode"] = authResp.AgentCode;
                    if (!acct.Properties.ContainsKey("DisplayName")) acct.Properties.Add("DisplayName", authResp.DisplayName);
                    else acct.Properties["DisplayName"] = authResp.DisplayName;

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await SecureStorageAccountStore.SaveAsync(acct, "MobileAP");
                    });
                }
                else
                {
                    retVal = key;
                    Account user = new Account
                    {
                        Username = aduser
                    };
                    user.Properties.Add("Password", password);
                    user.Properties.Add("Key", key);
                    user.Properties.Add("loginDate", DateTime.Now.ToString());
                    user.Properties.Add("touchID", touchID);
                    // For a new record, already-loaded agent info takes precedence over the
                    // response values.
                    user.Properties.Add("agentcode", DRABEVOApp.AgentInfo != null ? DRABEVOApp.AgentInfo.AgentCode : authResp.AgentCode);
                    user.Properties.Add("DisplayName", DRABEVOApp.AgentInfo != null ? DRABEVOApp.AgentInfo.DisplayName : authResp.DisplayName);

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await SecureStorageAccountStore.SaveAsync(user, "MobileAP");
                    });
                }
            }
            return retVal;
        }

        public string GetPassword(string userName)
        {
            List<Account> acctList = DRABEVOApp.LoginStore;
            Account acct=null;
            if (acctList != null) acct = acctList.Where(a => a.Username.ToUpper() == userName.ToUpper()).FirstOrDefault();
            if (acct != null)
            {
                // A record without Password throws here rather than returning empty.
                return acct.Properties["Password"];
            }
            return string.Empty;
        }

        public string GetStoredAgentCode(string userName)
        {
            List<Account> acctList = DRABEVOApp.LoginStore;
            Account acct = null;
            if (acctList != null) acct = acctList.Where(a => a.Username.ToUpper() == userName.ToUpper()).FirstOrDefault();
            if (acct != null)
            {
                // Looking up the agent code also makes this record's Key the current LoginKey for
                // GetKey.
                DRABEVOApp.LoginKey = acct.Properties["Key"];
                // Records without an agentcode property fall back to DRABEVOApp.Agent.
                if (!acct.Properties.ContainsKey("agentcode"))
                    return DRABEVOApp.Agent;
                else
                    return acct.Properties["agentcode"];
            }
            return string.Empty;
        }

        public string GetAgentName()
        {
            List<Account> acctList = DRABEVOApp.LoginStore;
            Account acct = null;
            // Matches DRABEVOApp.Agent against Username, the field SaveLogin fills from aduser.
            if (acctList != null) acct = acctList.Where(a => a.Username.ToUpper() == DRABEVOApp.Agent.ToUpper()).FirstOrDefault();
            if (acct != null)
            {
                if (!acct.Properties.ContainsKey("DisplayName")) return string.Empty;
                return acct.Properties["DisplayName"];
            }
            return string.Empty;
        }

        public string GetKey()
        {
            return DRABEVOApp.LoginKey;
        }

        public string GetTouchID()
        {
            List<Account> accountList = null;
                // Reads secure storage directly rather than the cached LoginStore, and looks only
                // at the first account.
                accountList = FindSavedAccounts();
                if (accountList != null && accountList.Count() > 0)
                {
                    string retVal;
                    Account account = accountList.First();
                    if (account != null)
                    {
                        try
                        {
                            // A missing touchID key throws. The catch stores "new" for that
                            // account with a synchronous save and returns "new".
                            retVal = account.Properties["touchID"];
                        }
                        catch
                        {
                            AccountStore acctStore = AccountStore.Create();
                            account.Properties["touchID"] = "new";
                            acctStore.Save(account, "MobileAP");
                            retVal = "new";
                        }
                        return retVal;
                    }
                    else
                    {
                        // Results are the stored value or "new", null when the first entry is
                        // null, and an empty string when no account is saved.
                        return null;
                    }
                }
                return string.Empty;
        }

        public string EnableTouchID()
        {
            // Uses the synchronous AccountStore.Save, unlike the queued secure-storage saves
            // elsewhere; DisableTouchID does the same.
            AccountStore acctStore = AccountStore.Create();
            List<Account> accountList = null;
                accountList = FindSavedAccounts();
                if (accountList != null && accountList.Count() > 0)
                {
                    Account account = accountList.First();
                    if (account != null)
                    {
                        account.Properties["touchID"] = "true";
                        acctStore.Save(account, "MobileAP");
                        // Returns "true" after enabling, or "false" when no account is saved.
                        return account.Properties["touchID"];
                    }
                }
            return "false";
        }

        public string DisableTouchID()
        {
            AccountStore acctStore = AccountStore.Create();
            List<Account> accountList = null;
                accountList = FindSavedAccounts();
                if (accountList != null && accountList.Count() > 0)
                {
                    Account account = accountList.First();
                    if (account != null)
                    {
                        account.Properties["touchID"] = "false";
                        acctStore.Save(account, "MobileAP");
                        return account.Properties["touchID"];
                    }
                }
            // With no saved account, this returns "true", the opposite of the value it would have
            // stored.
            return "true";
        }

        public DateTime GetLastLogin(string userName)
        {
            List<Account> acctList = DRABEVOApp.LoginStore;
            Account acct = null;
            if (acctList != null) acct = acctList.Where(a => a.Username.ToUpper() == userName.ToUpper()).FirstOrDefault();
            if (acct != null)
            {
                // Parsed with the current culture, as written by DateTime.Now.ToString() in
                // SaveLogin.
                return DateTime.Parse(acct.Properties["loginDate"]);
            }
            // An unknown user gets the current time minus ten years.
            return DateTime.Now.AddYears(-10);
        }

        public bool LoginExists()
        {
            List<Account> accounts = null;
            accounts = FindSavedAccounts();
                // True when secure storage holds at least one account for the service, whatever
                // its properties.
                if (accounts != null && accounts.Count() > 0) return true;
            return false;
        }

        // for asynchronous
        public Task<bool> LoginExistsAsync()
        {
                bool res;
                var tcs = new TaskCompletionSource<bool>();
                // The storage call runs on the main thread, and its result or exception is routed
                // through the TaskCompletionSource. Callers await the returned task without
                // blocking.
                Device.BeginInvokeOnMainThread( async() =>
                {
                    try
                    {
                        res = await SecureStorageAccountStore.GetAccountsForServiceAsync("MobileAP");
                        tcs.TrySetResult(res);
                    }
                    catch(Exception ex)
                    {
                        tcs.TrySetException(ex);
                    }
                 });
                // return the status
                return tcs.Task;
          
        }

        public string GetUserName()
        {
            List<Account> acctList = DRABEVOApp.LoginStore;
            if (acctList != null && acctList.Count() > 0)
            {
                Account account = acctList.First();
                // Null means the first list entry is itself null, and an empty string means there
                // are no cached accounts.
                if (account == null) return null;
                return account.Username;
            }
            return string.Empty;
        }

        public void SaveSyncDate(DateTime syncDate)
        {
            List<Account> acctList = DRABEVOApp.LoginStore;
            if (acctList != null && acctList.Count() > 0)
            {
                Account account = acctList.First();
                // Stored as text, so the cached account shows the new value at once while the save
                // is queued.
                account.Properties["syncDate"] = syncDate.ToString();
                Device.BeginInvokeOnMainThread(async () =>
                    {
                        await SecureStorageAccountStore.SaveAsync(account, "MobileAP");
                    });
            }
        }

        public DateTime GetLastSyncDate()
        {
            DateTime retVal = DateTime.Now;
            List<Account> acctList = DRABEVOApp.LoginStore;
            if (acctList != null && acctList.Count() > 0)
            {
                Account account = acctList.First();
                try
                {
                    // A missing or unparseable syncDate is replaced by now, saved, and now is
                    // returned, so the first read starts the sync clock.
                    if (account == null) retVal = DateTime.Now;
                    else retVal = DateTime.Parse(account.Properties["syncDate"]);
                }
                catch
                {
                    SaveSyncDate(DateTime.Now);
                }
            }
            else
            {
                // With no cached accounts, SaveSyncDate finds nothing to update, so nothing is
                // stored and now is returned.
                SaveSyncDate(DateTime.Now);
            }
            return retVal;
        }

        public DateTime GetLastVersionReleaseDate()
        {
            DateTime dt;
            List<Account> acctList = DRABEVOApp.LoginStore;
            if (acctList != null && acctList.Count() > 0)
            {
                Account account = acctList.First();
                try
                {
                    // A null first entry yields now minus ten years. A missing or unparseable
                    // VersionReleaseDate, or an empty cache, yields MinValue.
                    dt = (account == null)?DateTime.Now.AddYears(-10) : DateTime.Parse(account.Properties["VersionReleaseDate"]);
                }
                catch
                {
                      dt = DateTime.MinValue;
                }
            }
            else
                return DateTime.MinValue;
            
            return dt;
        } 

        public void SaveLastVersionReleaseDate(DateTime VersionReleaseDate)
        {
            List<Account> acctList = DRABEVOApp.LoginStore;
            if (acctList != null && acctList.Count() > 0)
            {
                Account account = acctList.First();
                // Like SaveSyncDate, this changes the first cached account at once and queues the
                // secure-storage save.
                account.Properties["VersionReleaseDate"] = VersionReleaseDate.ToString();
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await SecureStorageAccountStore.SaveAsync(account, "MobileAP");
                });
            }
        }

        public void DeleteCredentials()
        {
            AccountStore acctStore = AccountStore.Create();
            List<Account> accountList = null;
            accountList = FindSavedAccounts();
            if (accountList != null && accountList.Count() > 0)
            {
                // Every saved account for the service is removed, not just the first.
                foreach (Account item in accountList)
                {
                    if (item != null)
                    {
                        /* If there is an error being thrown here for a non-existant password 'MobileAP', then 
                         * the launcher activity is wrong. Check that .Launcher = true is in the rgister file.
                         */ 
                        AccountStore.Create().Delete(item, "MobileAP");
                        // A queued main-thread call also looks up the service's accounts in secure
                        // storage and removes this item from the list it returns.
                        Device.BeginInvokeOnMainThread(async () =>
                            {
                                (await SecureStorageAccountStore.FindAccountsForServiceAsync("MobileAP")).Remove(item);
                            });
                    }
                }
            }
        }
    }
}
