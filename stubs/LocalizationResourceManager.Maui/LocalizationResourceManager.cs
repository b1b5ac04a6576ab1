// Stands in for the LocalizationResourceManager.Maui package: the manager that looks texts up in the app's resources for the current culture.
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using Microsoft.Maui.Storage;

namespace LocalizationResourceManager.Maui
{
    /// <summary>
    /// What UseLocalizationResourceManager lets the app set up.
    /// </summary>
    public interface ILocalizationSettings
    {
        void AddResource(ResourceManager resource);

        /// <summary>
        /// When true, the culture the user last chose is kept in the preferences and set again at
        /// start.
        /// </summary>
        void RestoreLatestCulture(bool restore);
    }

    public class LocalizationResourceManager : INotifyPropertyChanged, ILocalizationSettings
    {
        private const string CulturePreferenceKey = "LocalizationResourceManager_CurrentCulture";

        private readonly List<ResourceManager> _resources = new List<ResourceManager>();
        private CultureInfo _currentCulture = CultureInfo.CurrentUICulture;
        private bool _restoreLatestCulture;

        /// <summary>
        /// The one manager the Translate extension binds to.
        /// </summary>
        public static LocalizationResourceManager Current { get; } = new LocalizationResourceManager();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setting it switches the culture of the app and refreshes every translated text.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get => _currentCulture;
            set
            {
                _currentCulture = value;
                CultureInfo.CurrentCulture = value;
                CultureInfo.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentCulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;

                if (_restoreLatestCulture)
                {
                    Preferences.Default.Set(CulturePreferenceKey, value.Name);
                }

                // A null name tells every binding on this manager, the indexer ones included, to read again.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
            }
        }

        public string this[string text] => GetValue(text);

        /// <summary>
        /// The text of the first resource that holds the key, in the current culture (falling back
        /// as the resource manager does); a key no resource holds comes back unchanged, so it shows.
        /// </summary>
        public string GetValue(string text)
        {
            foreach (var resource in _resources)
            {
                var value = resource.GetString(text, _currentCulture);
                if (value != null)
                {
                    return value;
                }
            }

            return text;
        }

        public void AddResource(ResourceManager resource)
        {
            _resources.Add(resource);
        }

        public void RestoreLatestCulture(bool restore)
        {
            _restoreLatestCulture = restore;
            if (restore && Preferences.Default.ContainsKey(CulturePreferenceKey))
            {
                CurrentCulture = new CultureInfo(Preferences.Default.Get(CulturePreferenceKey, CultureInfo.CurrentUICulture.Name));
            }
        }
    }
}
