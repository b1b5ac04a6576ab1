/*
 * Static store for the access token, its type and the user's names, kept in Xamarin.Essentials
 * SecureStorage. The private helpers wrap each SecureStorage call and swallow every exception, so
 * a failure becomes a default value, null, false or a silent no-op. User info is a UserInfoStore
 * serialised to JSON under one key and cached in a static field after a successful read;
 * RemoveUserInfo clears both.
 */
using Xamarin.Essentials;
using System.Threading.Tasks;
using MobileApp.Models.Internal;
using Newtonsoft.Json;

namespace MobileApp.Services
{
    public static class Settings
    {
        #region Setting Constants

        /// <summary>
        /// With these empty-string defaults, a missing or unreadable token comes back as an empty
        /// string, not null.
        /// </summary>
        private static readonly string AccessTokenDefault = string.Empty;
        private static readonly string AccessTokenTypeDefault = string.Empty;

        private const string AccessTokenKey = "accesstoken_key";
        private const string AccessTokenTypeKey = "accesstokentype_key";
        private const string UserInfoKey = "userinfo_key";

        #endregion


        private static UserInfoStore _userInfoCache;

        /// <summary>
        /// SecureStorage returns null for an absent key, and ?? replaces that with defaultValue; an
        /// exception also ends in defaultValue.
        /// </summary>
        async static Task<string> GetValueOrDefault(string key, string defaultValue)
        {
            try
            {
                return await SecureStorage.GetAsync(key) ?? defaultValue;
            }
            catch
            {
            }
            return defaultValue;
        }

        async static Task<string> GetValue(string key)
        {
            try
            {
                return await SecureStorage.GetAsync(key);
            }
            catch
            {
            }
            return null;
        }

        async static Task AddOrUpdateValue(string key, string value)
        {
            try
            {
                await SecureStorage.SetAsync(key, value);
            }
            catch
            {
            }
        }

        static bool RemoveValue(string key)
        {
            try
            {
                return SecureStorage.Remove(key);
            }
            catch
            {
            }
            return false;
        }

        public async static Task<string> AccessToken()
        {
            return await GetValueOrDefault(AccessTokenKey, AccessTokenDefault);
        }
        public async static Task<string> AccessTokenType()
        {
            return await GetValueOrDefault(AccessTokenTypeKey, AccessTokenTypeDefault);
        }

        public async static Task SetAccessToken(string accessToken, string accessTokenType)
        {
            await AddOrUpdateValue(AccessTokenKey, accessToken);
            await AddOrUpdateValue(AccessTokenTypeKey, accessTokenType);
        }

        public static void RemoveAccessToken()
        {
            RemoveValue(AccessTokenTypeKey);
            RemoveValue(AccessTokenKey);
        }

        public async static Task SetUsername(string userName, string fullName)
        {
            var userInfo = await GetUserInfo();
            // An empty stored value deserialises to null, so a first write starts from a new
            // UserInfoStore that is not cached; the next read then loads it from storage.
            userInfo = userInfo ?? new UserInfoStore();
            userInfo.U = userName;
            userInfo.F = fullName;
            await AddOrUpdateValue(UserInfoKey, JsonConvert.SerializeObject(userInfo));
        }

        public async static Task<string> Username()
        {
            var userInfo = await GetUserInfo();
            return userInfo?.U ?? string.Empty;
        }

        public async static Task<string> Fullname()
        {
            var userInfo = await GetUserInfo();
            // The username is used when no full name was stored, and an empty string when there is
            // no record at all.
            return userInfo?.F ?? userInfo?.U ?? string.Empty;
        }

        public static void RemoveUserInfo()
        {
            _userInfoCache = null;
            RemoveValue(UserInfoKey);
        }

        private async static Task<UserInfoStore> GetUserInfo()
        {
            if (_userInfoCache != null)
            {
                return _userInfoCache;
            }

            try
            {
                // The assignment inside the return caches the result, but a null result leaves the
                // cache empty, so the next call reads storage again.
                return _userInfoCache = JsonConvert.DeserializeObject<UserInfoStore>(await GetValueOrDefault(UserInfoKey, string.Empty));
            }
            catch
            {
            }
            return null;
        }

    }
}
