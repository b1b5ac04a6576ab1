/*
 * Shows a page for one panel's events, whose bindings resolve against a view model built from the
 * panel id. On each appearance the page loads data once in the background behind a loader; the
 * view model's IsAppearing flag records that a load has completed.
 */
using System;
using System.Threading.Tasks;
using MobileApp.Helpers;
using MobileApp.ViewModel.PanelInfo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.View.PanelInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanelEventsView : ContentPage
    {
        private PanelEventsViewModel _panelEventsModel;

        public PanelEventsView(string panelId)
        {
            _panelEventsModel = new PanelEventsViewModel(panelId);
            this.BindingContext = _panelEventsModel;
            Appearing += OnAppearing; 

            InitializeComponent();
        }

        protected void OnAppearing(object sender, EventArgs e)
        {
            // Set only after a completed refresh, so a failed load is retried on the next
            // appearance.
            if (_panelEventsModel.IsAppearing)
            {
                return;
            }

            UIHelper.ShowLoader();

            Task.Run(async () =>
            {
                try
                {
                    await _panelEventsModel.RefreshPanelEventsDataAsync();
                    _panelEventsModel.IsAppearing = true;
                }
                finally
                {
                    // The work runs on a pool thread, so hiding the loader is sent to the main
                    // thread; it runs even when the refresh throws.
                    Device.BeginInvokeOnMainThread(() => UIHelper.HideLoader());
                }
            });
        }
    }
}
