/*
 * Adds a dictionary lookup that returns a fallback instead of throwing when the key is absent.
 */
using System.Collections.Generic;

namespace MobileApp.Android.Helpers
{
    static class DictionaryExtensions
    {
        public static TV GetValue<TK, TV>(this IDictionary<TK, TV> dict, TK key, TV defaultValue = default(TV))
        {
            TV value;
            // For example, a missing key in an IDictionary<string,int> yields 0 unless
            // defaultValue is passed.
            return dict.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
