/*
 * Base page that binds Title and Icon to the binding context and applies theme colors from
 * application resources. Each time it appears, it copies its bar colors onto a parent
 * NavigationPage. OnLoaded, which calls TrackPage, runs on first appearance unless Preload already
 * ran it. AddToolbarItems adds settings and logo buttons that push SettingsPage and ContactUsPage.
 */
using System;
using System.Diagnostics;
using Xamarin.Forms;

namespace MobileApp
{
    public class MainBaseContentPage : ContentPage
    {
        public Color BarTextColor { get; set; }
        public Color BarBackgroundColor { get; set; }
        public bool HasInitialized { get; private set; }
        private bool _hasSubscribed;

        public MainBaseContentPage()
        {
            // A failure, such as a missing resource key or an unset Application.Current, is logged
            // and leaves the page with whatever settings were applied before it.
            try
            {
                SetBinding(TitleProperty, new Binding("Title"));
                SetBinding(IconProperty, new Binding("Icon"));

                BarBackgroundColor = (Color)Application.Current.Resources["PrimaryThemeMedium"];
                BarTextColor = (Color)Application.Current.Resources["OffWhite"];


                BackgroundColor = (Color)Application.Current.Resources["AppBG"];
                Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
                _hasSubscribed = true;
            }
            catch (Exception ex)
            {
                Utils.LogError(ex, this.GetType().Name, "Error in  BaseContentPage ");
            }
        }

        ~MainBaseContentPage()
        {

        }

        protected virtual void OnLoaded()
        {
            TrackPage();
        }

        protected virtual void Initialize()
        {
        }

        protected override void OnAppearing()
        {
            if (!_hasSubscribed)
            {
                _hasSubscribed = true;
            }
            // Colors are reapplied on every appearance, so pages that share one NavigationPage
            // each restore their own bar colors when shown.
            var parent = Parent as NavigationPage;
            if (parent != null)
            {
                parent.BarBackgroundColor = BarBackgroundColor;
                parent.BarTextColor = BarTextColor;
            }

            if (!HasInitialized)
            {
                HasInitialized = true;
                OnLoaded();
            }


            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            _hasSubscribed = false;
            base.OnDisappearing();
        }

        public void Preload()
        {
            // OnLoaded runs before the flag is set, so OnAppearing later skips it. Calling Preload
            // twice runs OnLoaded twice.
            OnLoaded();
            HasInitialized = true;
        }

        public void AddToolbarItems(ContentPage page = null)
        {
            var moreOptionItem = new ToolbarItem
            {
                Icon = "settings_icon.png",
            };

            var logoImage = new ToolbarItem()
            {
                Icon = "navLogo.png"
			};

			logoImage.Command = new Command(() =>
			{
                this.Navigation.PushAsync(new ContactUsPage());
			});

			moreOptionItem.Command = new Command(() =>
			{
				this.Navigation.PushAsync(new SettingsPage());
			});



            // Items go on the given page, or on this page when none is passed. The logo item is
            // left off ContactUsPage, the page the logo itself would push.
            page = page != null ? page : this;

            if (!(page is ContactUsPage))
            {
                page.ToolbarItems.Add(logoImage);
            }

            page.ToolbarItems.Add(moreOptionItem);
        }

        protected virtual void TrackPage()
        {
            Debug.WriteLine(this.GetType().Name);
        }
    }
}
