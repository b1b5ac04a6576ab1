/*
 * Contact page whose buttons open the chat site, push the Facebook, Twitter or enquiry pages, or
 * slide out a call-us panel whose list items dial a number. The constructor builds the view model,
 * starts a background load of call-us data, binds it and wires each button to its handler; each
 * visit to the page re-checks chat availability off the UI thread.
 */
using System;
using System.Threading.Tasks;
using MobileApp.Shared.CustomControls;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Command = Xamarin.Forms.Command;

namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUs
    {
        ContactUsViewModel viewModel;
        public ContactUs()
        {
            // Must run before the Command assignments below, since it creates the named controls
            // they reference.
            InitializeComponent();
            viewModel = new ContactUsViewModel();

            AsyncHelper.RunInBackground(() => viewModel.GetCallUsData(this));

            BindingContext = viewModel;
            Twitter.Command = new Command(TwitterNav);
            Facebook.Command = new Command(FacebookNav);

            SendEnquiry.Command = new Command(EnquiryNav);
            CallUs.Command = new Command(CallUsNav);
            Chat.Command = new Command(ChatNav);

            // Chat setup starts here with a null argument; the endpoint that ChatNav reads is a
            // static on the view model.
            viewModel.SetupChatData(null);

        }

        protected override void OnAppearing()
        {
            // Not awaited, so the page appears without waiting for the availability check.
            Task.Run(() => { viewModel.ChatAvailable(); });
        }

        void ChatNav()
        {
            try
            {
                // The static endpoint is rewritten in place, so after the first substitution the
                // placeholder host is gone and later calls skip this branch.
                if(ContactUsViewModel.ChatEndpoint != null && ContactUsViewModel.ChatEndpoint.Contains("chat-gateway.example"))
                {
                    ContactUsViewModel.ChatEndpoint = ContactUsViewModel.ChatEndpoint.Replace("chat-gateway.example", Environment.GetEnvironmentVariable("CYVETO_CHAT_GATEWAY_HOST") ?? "172.25.81.61");
                }
                // When no endpoint was set, a fixed default chat page opens instead.
                Xamarin.Essentials.Browser.OpenAsync(ContactUsViewModel.ChatEndpoint ?? "https://chat.utility.example/system/templates/chat/web/chat.html?entryPointId=1001", Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception)
            {

                return;
            }
        }

        void FacebookNav()
        {
            try
            {
                Navigation.PushAsync(new FullPageBrowser(FullPageBrowserViewType.Facebook));
            }
            catch (Exception)
            {

                return;
            }
        }

        void TwitterNav()
        {
            try
            {
                Navigation.PushAsync(new FullPageBrowser(FullPageBrowserViewType.Twitter));
            }
            catch (Exception)
            {

                return;
            }
        }

        void EnquiryNav()
        {
            try
            {
                Navigation.PushAsync(new Enquiry());
            }
            catch (Exception)
            {

                return;
            }
        }

        /// <summary>
        /// Toggles the panel: collapsing animates height and opacity to 0 together, while expanding
        /// resets it and fades it in.
        /// </summary>
        async void CallUsNav(object sender)
        {
            if (calluslayout.IsVisible == true)
            {
                Animation animate = new Animation(d => calluslayout.HeightRequest = d, calluslayout.Height, 0, Easing.Linear);
                animate.Add(0, 1, new Animation(d => calluslayout.Opacity = d, calluslayout.Opacity, 0, Easing.Linear));
                // Runs at an 8 ms frame rate for 750 ms; the panel is hidden only once the
                // animation finishes.
                animate.Commit(calluslayout, "CollapseAndFade", 8, 750, null, (x, y) =>
                {
                    calluslayout.IsVisible = false;
                });
            }
            else
            {
                calluslayout.Opacity = 0;
                // The collapse left the requested height at 0; -1 restores automatic sizing so the
                // panel takes its natural height again.
                calluslayout.HeightRequest = -1;
                calluslayout.IsVisible = !calluslayout.IsVisible;

                // The fade and the scroll run at the same time, and the scroll target sits 375
                // units below the panel's top.
                await Task.WhenAll(calluslayout.FadeTo(1, 1500), scrollView.ScrollToAsync(0, calluslayout.Y + 375, true));
            }
        }

        protected void ListView_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs args)
        {
            if (args.SelectedItem != null)
            {
                // The selected item's Detail is used as the phone number to dial.
                var data = (args.SelectedItem as MobileApp.Shared.Models.ContactInformationModel).Detail;
                Xamarin.Essentials.PhoneDialer.Open(data);

            }
        }
    }
}
