/*
 * Shows a panel's card page whose view model is built from the request's panel name and loads the
 * panel's data by its id in the background, behind a loader, when the page appears. IsAppearing is
 * set only after a successful refresh, so later appearances skip reloading, while a failed refresh
 * leaves it false and the next appearance retries.
 */
using MobileApp.Helpers;
using MobileApp.Model;
using MobileApp.ViewModel.PanelInfo;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.View.PanelInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanelCardView : ContentPage
    {
        private PanelCardViewModel _panelModel;
        private Request _request;

        public PanelCardView(Request request)
        {
            _request = request;
            _panelModel = new PanelCardViewModel(_request.PanelName);
            BindingContext = _panelModel;

            Appearing += OnAppearing;

            InitializeComponent();
        }

        protected void OnAppearing(Object sender, EventArgs e)
        {
            if(_panelModel.IsAppearing)
            {
                return;
            }
            UIHelper.ShowLoader();
            Task.Run(async () =>
            {
                try
                {
                    await _panelModel.RefreshPanelDataAsync(_request.PanelId);
                    _panelModel.IsAppearing = true;
                }
                finally
                {
                    // The finally block hides the loader even if the refresh throws, and the call
                    // is marshalled to the main thread because Task.Run runs off the UI thread.
                    Device.BeginInvokeOnMainThread(() => UIHelper.HideLoader());
                }
            });
        }
    }
}
