/*
 * Shows the groups of one panel: the constructor builds a view model for the given panel id and
 * binds it, and each Appearing event loads the group data in the background while a loader is
 * shown, until one load succeeds.
 */
using MobileApp.Helpers;
using MobileApp.ViewModel.PanelInfo;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.View.PanelInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanelGroupsView : ContentPage
    {
        PanelGroupsViewModel _panelGroupsModel;
        public PanelGroupsView(string panelId)
        {
            _panelGroupsModel = new PanelGroupsViewModel(panelId);
            BindingContext = _panelGroupsModel;

            this.Appearing += OnAppearing;

            InitializeComponent();
        }

        protected void OnAppearing(object sender, EventArgs e)
        {
            // The flag is set only after a refresh completes without throwing, so later
            // appearances skip reloading, while a failed refresh leaves it unset and the next
            // appearance tries again.
            if (_panelGroupsModel.IsAppearing)
                return;

            UIHelper.ShowLoader();
            _ = Task.Run(async () =>
            {
                try
                {
                    await _panelGroupsModel.RefreshPanelGroupsDataAsync();
                    _panelGroupsModel.IsAppearing = true;
                }
                finally
                {
                    // The finally block runs on the thread-pool thread started by Task.Run, so
                    // hiding the loader is sent to the main thread whether the refresh succeeded
                    // or threw.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UIHelper.HideLoader();
                    });
                }
            });
        }
    }
}
