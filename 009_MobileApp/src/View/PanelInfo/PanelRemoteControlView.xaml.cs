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
        private int _timerGeneration;
        private bool _isVisible;

        public PanelRemoteControlView(string panelId)
        {
            _panelRemoteControl = new PanelRemoteControlViewModel(panelId);
            // Set before InitializeComponent so the XAML bindings resolve against this view model.
            this.BindingContext = _panelRemoteControl;
            this.Appearing += OnAppearing;
            this.Disappearing += OnDisappearing;
            this.InitializeComponent();
        }

        protected void OnAppearing(object sender, EventArgs e)
        {
            // IsAppearing is set only after the first refresh completes, so a later Appearing
            // skips the loader and only restarts the five-second timer; an Appearing that
            // fires before then still runs another first refresh.
            _isVisible = true;
            if (_panelRemoteControl.IsAppearing)
            {
                StartRefreshTimer();
                return;
            }
            UIHelper.ShowLoader(); 
            Task.Run(async () => {
                try
                {
                    await _panelRemoteControl.RefreshRemoteControlStateAsync();
                    _panelRemoteControl.IsAppearing = true;
                }
                finally
                {
                    Device.BeginInvokeOnMainThread(() => 
                    {
                        UIHelper.HideLoader();
                        if (_isVisible)
                        {
                            StartRefreshTimer();
                        }
                    });
                }
            });
        }

        private void OnDisappearing(object sender, EventArgs e)
        {
            _isVisible = false;
            _timerGeneration++;
        }

        private void StartRefreshTimer()
        {
            int generation = ++_timerGeneration;
            // The timer runs while the page is shown; each tick refreshes on a worker thread.
            Device.StartTimer(TimeSpan.FromSeconds(5), () =>
            {
                if (generation != _timerGeneration)
                {
                    return false;
                }
                Task.Run(async () => await _panelRemoteControl.RefreshRemoteControlStateAsync());
                return true;
            });
        }
    }
}
