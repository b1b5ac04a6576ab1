/*
 * Shows one panel's responsibles: a view model built from the panel id is bound to the page and,
 * when the page appears, loaded in the background behind a loader.
 */
using System;
using System.Threading.Tasks;
using MobileApp.Helpers;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MobileApp.View.PanelInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanelResponsiblesView : ContentPage
    {
        private PanelResponsiblesViewModel _panelResponsiblesViewModel;

        public PanelResponsiblesView(string panelId)
        {
            _panelResponsiblesViewModel = new PanelResponsiblesViewModel(panelId);
            this.BindingContext = _panelResponsiblesViewModel;
            this.Appearing += OnAppearing;
            InitializeComponent();
        }

        protected void OnAppearing(object sender, EventArgs e)
        {
            // The flag is set only after a refresh succeeds, so a failed load is retried on the
            // next appearance.
            if (_panelResponsiblesViewModel.IsAppearing)
                return;

            UIHelper.ShowLoader();
            Task.Run(async () =>
            {
                try
                {
                    await _panelResponsiblesViewModel.RefreshPanelResponsiblesDataAsync();
                    _panelResponsiblesViewModel.IsAppearing = true;
                }
                finally
                {
                    // The loader is hidden on the UI thread, even when the refresh throws.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UIHelper.HideLoader();
                    });
                }
            });
        }
    }
}
