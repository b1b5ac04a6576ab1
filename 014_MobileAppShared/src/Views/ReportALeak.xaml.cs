/*
 * A page whose tap handler opens the address in Settings.Common.ReportALeakUri outside the app,
 * through the platform's handler.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportALeak : ContentPage
    {
        public ReportALeak()
        {
            InitializeComponent();
        }

        private void ReportALeak_Tapped(object sender, EventArgs e)
        {
            // The Uri constructor throws if that setting is null or not a valid absolute address.
            Xamarin.Forms.Device.OpenUri(new Uri(Settings.Common.ReportALeakUri));
        }
    }
}
