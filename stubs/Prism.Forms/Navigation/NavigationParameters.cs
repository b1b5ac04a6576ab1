// Stands in for Prism.Forms' navigation parameters (Prism.Navigation; package Prism.Forms, not served here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);

        bool ContainsKey(string key);

        bool TryGetValue<T>(string key, out T value);
    }

    /// <summary>Values handed from one page to the next; the keys keep the order they were added in.</summary>
    public class NavigationParameters : INavigationParameters
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        internal NavigationMode NavigationMode { get; set; } = NavigationMode.New;

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => _entries.Any(e => e.Key == key);

        /// <summary>True when the key is there and its value is a T (or convertible to it); null fits any reference type.</summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var entry in _entries)
            {
                if (entry.Key != key)
                    continue;
                if (entry.Value is T typed)
                {
                    value = typed;
                    return true;
                }
                if (entry.Value is null && default(T) is null)
                {
                    value = default;
                    return true;
                }
                try
                {
                    var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                    if (entry.Value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                    {
                        value = (T)Convert.ChangeType(entry.Value, target);
                        return true;
                    }
                }
                catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
                {
                }
            }
            value = default;
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class INavigationParametersExtensions
    {
        /// <summary>New when a page was navigated to, Back when the page above it was closed.</summary>
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters) =>
            parameters is NavigationParameters navigationParameters ? navigationParameters.NavigationMode : NavigationMode.New;
    }
}
