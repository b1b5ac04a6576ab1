/*
 * Shows one panel's pictures, fetched through a view model built from the panel id and picture
 * type. It refreshes when the page appears, and a tapped image opens in a popup. The view model's
 * IsAppearing flag stops later appearances from reloading.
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
    public partial class PanelPicturesView : ContentPage
    {
        private PanelPicturesViewModel _panelPicturesModel;
        public PanelPicturesView(string panelId, string pictureType)
        {
            _panelPicturesModel = new PanelPicturesViewModel(panelId,pictureType);
            BindingContext = _panelPicturesModel;
            InitializeComponent();
            this.Appearing += OnAppearing;
        }
        public async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The cast assumes the handler is attached only to Image elements. Any other sender
            // throws.
            Image img = (Image)sender;
            await PopupNavigation.Instance.PushAsync(new ImagePopUpView(img.Source));
        }
        protected void OnAppearing(object sender, EventArgs e)
        {
            // IsAppearing is set only after a refresh succeeds, so a failed load is tried again on
            // the next appearance.
            if (_panelPicturesModel.IsAppearing)
                return;
            UIHelper.ShowLoader();
            Task.Run(async () =>
            {
                try
                {
                    await _panelPicturesModel.RefreshPanelPicturesDataAsync();
                    _panelPicturesModel.IsAppearing = true;
                }
                finally
                {
                    // The finally block hides the loader on the main thread even when the refresh
                    // throws.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UIHelper.HideLoader();
                    });
                }
            });

        }
    }
}
