/*
 * Stores and reads back the login: user name, password, key, touch-ID setting, agent code and
 * name, and last login, sync and release dates. A save takes either raw fields or an AuthResponse.
 * LoginExists comes in a blocking and an async form.
 */
using System;
using System.Threading.Tasks;

namespace MobileAgentPortal
{
    public interface ILoginStoreService
    {
        /// <summary>
        /// DisplayName defaults to empty, so callers without one can leave it out.
        /// </summary>
        string SaveLogin(string userName, string password, string key, string touchID, string aduser, string DisplayName = "");
        string SaveLogin(AuthResponse authResp, string password, string key, string touchID, string aduser);
        void SaveSyncDate(DateTime syncDate);
        string GetUserName();
        string GetPassword(string userName);
        string GetKey();
        string GetTouchID();
        string EnableTouchID();
        string DisableTouchID();
        string GetStoredAgentCode(string userName);
        string GetAgentName();
        /// <summary>
        /// Takes a user name, so the last login is looked up per user.
        /// </summary>
        DateTime GetLastLogin(string userName);
        bool LoginExists();
        Task<bool> LoginExistsAsync();
        DateTime GetLastSyncDate();
        DateTime GetLastVersionReleaseDate();
        void SaveLastVersionReleaseDate(DateTime VersionReleaseDate);
        void DeleteCredentials();
    }
}
