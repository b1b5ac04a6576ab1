namespace DrameLix.Util
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Maui.Storage;
    using Newtonsoft.Json;

    /// <summary>
    /// Two layers: an in-memory object cache backed by platform Preferences, which persists only
    /// bools, strings and JSON.
    /// </summary>
    public static class PreferencesUtils
    {
        /// <summary>
        /// Per process only and not thread-safe; it holds the live object, so GetObject returns the
        /// same reference that was set.
        /// </summary>
        private static readonly IDictionary<string, object> ObjectPreferences = new Dictionary<string, object>();

        #region Set

        public static void Set(string key, bool value)
        {
            Preferences.Set(key, value);
        }

        public static void Set(string key, string value)
        {
            Preferences.Set(key, value);
        }

        /// <summary>
        /// Stores the object in key 'key'.
        /// key will be overwritten if the key already exist.
        /// </summary>
        public static void Set(string key, object value)
        {
            // Cached before serialising, so the value stays readable in this session even when
            // JSON conversion fails.
            ObjectPreferences[key] = value;
            try
            {
                string json = JsonConvert.SerializeObject(value);
                Preferences.Set(key, json);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Get

        public static bool GetBool(string key)
        {
            return Preferences.Get(key, false);
        }

        public static string GetString(string key)
        {
            return Preferences.Get(key, string.Empty);
        }

        /// <summary>
        /// Retrieves the object stored in key 'key' or null if not exist.
        /// </summary>
        public static object GetObject(string key)
        {
            // The cache wins over storage, so a value set this session never goes through a JSON
            // round-trip.
            if (ObjectPreferences.ContainsKey(key))
            {
                return ObjectPreferences[key];
            }
            try
            {
                if (Preferences.ContainsKey(key))
                {
                    string result = Preferences.Get(key, null);
                    // Untyped deserialisation yields JSON.NET token objects such as JObject, not
                    // the original type, so after a restart GetObject<T> gives null for most T.
                    return result != null ? JsonConvert.DeserializeObject(result) : result;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Retrieves the object stored in key 'key' or null if not exist.
        /// </summary>
        public static T GetObject<T>(string key)
            where T : class
        {
            // Null when the key is missing or the stored object is not a T.
            return GetObject(key) as T;
        }

        #endregion

        #region Remove/Clear etc.

        public static bool ContainsKey(string key)
        {
            return ObjectPreferences.ContainsKey(key) || Preferences.ContainsKey(key);
        }

        public static void Remove(string key)
        {
            if (ObjectPreferences.ContainsKey(key))
            {
                ObjectPreferences.Remove(key);
            }

            if (Preferences.ContainsKey(key))
            {
                Preferences.Remove(key);
            }
        }

        /// <summary>
        /// A cleared preference is not the same as a removed preference because in case of boolean values.
        /// The default value will be returned for this property, which is 'false'.
        /// In case of an object, null will be returned.
        /// Note: null values are NOT possible to store on all platforms,
        ///       therefor we store an empty/null value, instead of just null
        /// </summary>
        public static void Clear(string key)
        {
            if (ObjectPreferences.ContainsKey(key))
            {
                ObjectPreferences[key] = null;
            }

            if (Preferences.ContainsKey(key))
            {
                // Stores null rather than removing the key, so ContainsKey stays true while
                // GetBool gives false and GetString gives empty.
                Preferences.Set(key, null);
            }
        }

        /// <summary>
        /// Removes all values stored in this manager class.
        /// </summary>
        public static void ClearAll()
        {
            ObjectPreferences.Clear();
            // Wipes all platform preferences, including those written outside this class.
            Preferences.Clear();
        }

        #endregion
    }
}
