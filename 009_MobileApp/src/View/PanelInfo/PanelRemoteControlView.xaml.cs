using MobileApp.Helpers;
using MobileApp.ViewModel.PanelInfo;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.View.PanelInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanelRemoteControlView : ContentPage
    {
        private PanelRemoteControlViewModel _panelRemoteControl;

        public PanelRemoteControlView(string panelId)
        {
            _panelRemoteControl = new PanelRemoteControlViewModel(panelId);
            // Set before InitializeComponent so the XAML bindings resolve against this view model.
            this.BindingContext = _panelRemoteControl;
            this.Appearing += OnAppearing;
            this.InitializeComponent();
        }

        protected void OnAppearing(object sender, EventArgs e)
        {
            // IsAppearing is set only after the first refresh completes, so a later Appearing
            // skips the loader and does not start a second five-second timer; an Appearing that
            // fires before then still starts another one.
            if (_panelRemoteControl.IsAppearing)
            {
                return;
            }
            UIHelper.ShowLoader(); 
            Task.Run(async () => {
                await _panelRemoteControl.RefreshRemoteControlStateAsync();
                _panelRemoteControl.IsAppearing = true;

                Device.BeginInvokeOnMainThread(() => 
                {
                    UIHelper.HideLoader();
                    // Returning true keeps the timer running for the app's lifetime, even after
                    // the page is left; each tick refreshes on a worker thread.
                    Device.StartTimer(TimeSpan.FromSeconds(5), () =>
                    {
                        Task.Run(async () => await _panelRemoteControl.RefreshRemoteControlStateAsync());
                        return true;
                    });
                });
            });
        }
    }
}
