/*
 * Flashes a short alert by sliding the label in from the right while fading it in, then fading it
 * out and hiding it. Both ShowAlert overloads run ShowAlertHandler, and the one that takes text
 * puts the label's previous text back afterwards. ConnectivityAlertWireUp stores a message and
 * subscribes to Xamarin.Essentials connectivity changes, so losing internet access shows that
 * message. ConnectivityAlertWireDown clears the message and unsubscribes.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertLabel : ContentView
    {
        /// <summary>
        /// Message used for connectivity alerts; it is empty until ConnectivityAlertWireUp runs and
        /// again after ConnectivityAlertWireDown.
        /// </summary>
        string connectivityAlertText = "";

        public AlertLabel()
        {
            InitializeComponent();
        }

        public string Text
        {
            get => Label.Text;
            set => Label.Text = value;
        }

        public async Task ShowAlert()
        {
            await ShowAlertHandler(Label.Text);
        }

        public async Task ShowAlert(string alertText)
        {
            // Saved so the temporary alert text does not replace the label's normal text.
            string originalAlertText = Label.Text;

            await ShowAlertHandler(alertText);

            Label.Text = originalAlertText;
        }

        private async Task ShowAlertHandler(string alertText)
        {
            Label.Text = alertText;
            // Start state: invisible and 500 units to the right, so the animation below brings it
            // into place.
            Label.Opacity = 0;
            Label.TranslationX = 500;
            Label.IsVisible = true;

            // The slide takes 500 ms and the fade-in takes 1000 ms, so this await finishes after
            // about one second.
            await Task.WhenAll
            (
                Label.TranslateTo(0, 0, 500, Easing.SinInOut),
                Label.FadeTo(1, 1000, Easing.SinIn)
            );

            await Label.FadeTo(0, 1000, Easing.SinOut);

            Label.Opacity = 0;
            Label.IsVisible = false;
        }

        public void ConnectivityAlertWireUp(string alertText)
        {
            connectivityAlertText = alertText;

            // Each call adds another subscription, so calling it twice without wiring down shows
            // the alert twice per change.
            Connectivity.ConnectivityChanged += OnConnectivityChanged;
        }

        public void ConnectivityAlertWireDown()
        {
            connectivityAlertText = "";

            Connectivity.ConnectivityChanged -= OnConnectivityChanged;
        }

        public async Task ShowConnectivityAlert()
        {
            await ShowAlert(connectivityAlertText);
        }

        private async void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Any access level other than full internet, such as none or local only, shows the
            // alert.
            if (e.NetworkAccess != NetworkAccess.Internet)
            {
                await ShowAlert(connectivityAlertText);
            }
        }
    }
}
