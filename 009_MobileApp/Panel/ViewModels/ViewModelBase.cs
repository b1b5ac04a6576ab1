using MobileApp.Helpers;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.ViewModels
{
    /// <summary>
    /// Base of the panel app's view models: property change, the pull-to-refresh state, the
    /// first-load flag of the tab pages and the logout button's command.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        private bool _isRefreshing;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A list's pull-to-refresh is running.
        /// </summary>
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Set by a page once its first load has finished, so later appearances do not load again.
        /// </summary>
        public bool IsAppearing { get; set; }

        /// <summary>
        /// Forgets the session token and goes back to the login page; the login stays to prefill it.
        /// </summary>
        public ICommand LogoutCommand => new Command(() =>
        {
            SecureStorage.Remove(AppConstants.JwtTokenSecureKey);
            Application.Current.MainPage = new LoginView();
        });

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
