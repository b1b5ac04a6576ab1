/*
 * Shows a panel's zones: the constructor builds a view model for the given panel id and binds it.
 * The first successful appearance loads the zone data on a background task behind a loader, and a
 * checkbox switches the view model's problem-zone filter.
 */
using MobileApp.Helpers;
using MobileApp.ViewModel.PanelInfo;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.View.PanelInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanelZonesView : ContentPage
    {
        private ViewModel.PanelInfo.PanelZonesViewModel _panelZonesModel;

        public PanelZonesView(string panelId)
        {
            _panelZonesModel = new PanelZonesViewModel(panelId);
            this.BindingContext = _panelZonesModel;
            this.Appearing += OnAppearing;
            InitializeComponent();
        }

        protected void OnAppearing(object sender, EventArgs e)
        {
            // IsAppearing is set only after a refresh succeeds, so a failed load is tried again on
            // the next appearance, while later appearances after a success skip reloading.
            if (_panelZonesModel.IsAppearing)
            {
                return;
            }

            UIHelper.ShowLoader();


            // The task is not awaited, so the handler returns at once, and the finally block hides
            // the loader on the main thread whether the refresh succeeds or throws.
            var task = Task.Run(async () =>
            {
                try
                {
                    await _panelZonesModel.RefreshPanelZonesDataAsync();
                    _panelZonesModel.IsAppearing = true;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex);
                }
                finally
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {

                        UIHelper.HideLoader();
                    });
                }
            });

            
        }

        protected void DisplayProblemZones_Changed(object sender, EventArgs e)
        {
            // The sender is cast to CheckBox, so this handler works only for a CheckBox's change
            // event.
            _panelZonesModel.IsProblemFiltering = ((CheckBox)sender).IsChecked;
        }
    }
}
