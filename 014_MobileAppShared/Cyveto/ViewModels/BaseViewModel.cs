using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Common.Logger;
using MobileApp.Shared.Models;

namespace MobileApp.Shared.ViewModels
{
    /// <summary>
    /// Base of the view models and list rows: change notification, plus the brand, colours,
    /// platform, sign-in state and logger that the pages bind to or the view models use.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Stores the value and raises the change only when it differs from the current one.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        public Colours Colours => Settings.Colours;

        public bool IsCAM => Settings.IsCAM;

        public bool IsCYVETO => Settings.IsCYVETO;

        public bool IsIOS => Settings.IsIOS;

        public bool IsAuthenticated => UserContext.Current.IsAuthenticated;

        public ILogger Logger => LogHelper.Logger;
    }
}
