/*
 * Shows a splash video over a still image. On the first appearance, after 5.4 seconds, it restores
 * the saved username and opens vwLogin as a modal page. The static isFinish flag makes every later
 * appearance swap in MainPage and pop to root instead. On every appearance, a saved API address
 * replaces APPPROPERTIES.apiUrl.
 */
using MobileApp.Shared;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Views
{
    class vwSplashScreen : ContentPage
    {
		private AppTimer timer;
		/// <summary>
		/// Static, so once set it stays true for all later splash pages in the same process.
		/// </summary>
		public static bool isFinish = false;

        public vwSplashScreen()
        {
	
            NavigationPage.SetHasNavigationBar(this, false);
            Grid grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = 0,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            Image image = new Image()
            {
                Aspect = Aspect.AspectFill,
                Source = "splash.jpg"
            };
            // Added after the image in the same grid cell, so the video draws on top and the image
            // shows around or behind it.
            BackgroundVideo bgVideo = new BackgroundVideo()
            {
                BackgroundColor = Color.Transparent,
                Source = "SplashScreen.mp4",
                Loop = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            grid.Children.Add(image);
            grid.Children.Add(bgVideo);

            Content = grid;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

			if (!isFinish)
			{
				// When IsBusy is true the callback does nothing on that tick. Otherwise it stops
				// the timer and marks the splash finished before opening login.
				timer = new AppTimer(TimeSpan.FromSeconds(5.4), async () =>
				{
                    if (!IsBusy)
                    {
                        timer.Stop();
                        isFinish = true;
                        // A stored "AppData" value becomes APPPROPERTIES.userName, which vwLogin
                        // uses as the starting text of its username box.
                        var data = await SecureStorage.GetAsync("AppData");
                        if(data != null)
                        {
                            APPPROPERTIES.userName = data;
                        }
                        await Application.Current.MainPage.Navigation.PushModalAsync(new vwLogin(), true);
                    }
				});
				timer.Start();
			}
			else
			{
				// Later appearances go straight to MainPage, replacing the app's main page instead
				// of showing the video again.
				Application.Current.MainPage = new MainPage();
				await Navigation.PopToRootAsync(false);
			}
            // Runs after either branch on every appearance, so a saved address replaces the
            // default whenever the splash shows.
            var storedApiUrl = await SecureStorage.GetAsync("APIURL");
            if(storedApiUrl != null)
            {
                APPPROPERTIES.apiUrl = storedApiUrl;
            }
            
        }
    }
}
