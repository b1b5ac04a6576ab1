/*
 * Gives app view models a shared base on MvvmLight's ViewModelBase. Dialogs go through the
 * UserDialogs singleton and navigation goes through NavigationHelper, so subclasses never call
 * either one directly.
 */
using System.Threading.Tasks;
using Acr.UserDialogs;
using GalaSoft.MvvmLight;
using MobileApp.Helpers;
using Xamarin.Forms;

namespace MobileApp.ViewModels.Base
{
    /// <summary>
    /// Shared base: a busy flag, alert and loading dialogs, and navigation commands. Subclasses
    /// that load data override LoadDataAsync; the others load nothing.
    /// </summary>
    public abstract class AppViewModelBase : ViewModelBase
    {
        #region Fields

        private bool _isBusy;

        #endregion

        public virtual Task LoadDataAsync() => Task.CompletedTask;

        public bool IsBusy
        {
            get => _isBusy;
            // MvvmLight's Set raises PropertyChanged for IsBusy only when the new value differs
            // from the stored one.
            set => Set(() => IsBusy, ref _isBusy, value);
        }

        protected async Task ShowDialog(string message)
        {
            await UserDialogs.Instance.AlertAsync(message);
        }

        protected void ShowLoadingDialog(string message)
        {
            UserDialogs.Instance.ShowLoading(message);
        }

        protected void HideLoadingDialog()
        {
            UserDialogs.Instance.HideLoading();
        }

        protected Command CreateNavCmd(string pageKey, object parameter = null)
        {
            // The page key and parameter are captured when the command is built, so every run of
            // it navigates to the same target.
            return new Command(() =>
            {
                NavigationHelper.NavigateTo(pageKey, parameter);
            });
        }

        /// <summary>
        /// Does nothing here; each subclass that overrides it decides what resetting means.
        /// </summary>
        public virtual void ResetAllData()
        {

        }
    }
}
