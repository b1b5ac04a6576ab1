/*
 * Builds a start page that lets the user switch which content the app loads, then reloads the main
 * page. The constructor lays out a top section, an optional button to leave demo mode, and a
 * demo-app section holding a spinner. It then queues an API call for all demo apps through
 * PageBase. The result arrives through the IApiCallerDone callbacks, is kept in appsList, and is
 * drawn as a tappable two-column grid of images on the main thread. Each way of leaving the page
 * writes Settings flags first and then calls ReloadMainPage.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

using FFImageLoading.Forms;

using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Resources;

namespace MobileApp.Specific.Ui
{
	public class DemoPage : ContentPageExtended, IApiCallerDone
	{
		#region Constants

		private const string HexColorBlue = "#1C90C9";
		private const string HexColorGray = "#787473";

		private const int CorderWidth = 2;
		private const int ContentPadding = 10;
		private const int ContentSpacing = 20;
		#endregion

		#region Properties

		/// <summary>
		/// Shared helper that wraps the content panel and shows the waiting indicator; callbacks
		/// and lifecycle hooks are forwarded to it.
		/// </summary>
		PageBase pageBase;
		DesignStylePage currentDesignStylePage;

		/// <summary>
		/// Set by CallResultOk; stays null until a successful apps call, and DisplayDemoApps draws
		/// nothing while it is null.
		/// </summary>
		private AppsList appsList;

		/// <summary>
		/// Assigned only by BuildLoginSection, so both entries stay null on account apps; every use
		/// is guarded by a Settings.IsAccountApp check.
		/// </summary>
		private Entry userNameEntry;
		private Entry userPasswordEntry;

		/// <summary>
		/// Both are created in BuildDemoAppSection and used later by BuildDemoAppsGrid, which
		/// appends the grid to the container and hides the spinner.
		/// </summary>
		private StackLayoutDefault demoAppsContainer;
		private ActivityIndicator demoAppsActivityIndicator;


		#endregion

		#region Public Functions

		public DemoPage(PageAnimationType pageAnimation) : base(pageAnimation, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
		{
			// Designstyle
			currentDesignStylePage = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

			// Pagebase
			pageBase = new PageBase(this, true, currentDesignStylePage);

			// Account apps show the name of the loaded content; otherwise a login form is shown
			// whose credentials are used by the load button.
			View alpinformationSection = (Settings.IsAccountApp) ? BuildInfoSection() : BuildLoginSection();

			StackLayoutDefault contentLayout = new StackLayoutDefault
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Padding = ContentPadding,
				Spacing = ContentSpacing
			};

			// Add sections to content
			contentLayout.Children.Add(alpinformationSection);

			// Telmerix load option
			if (Settings.IsDemo)
			{
				// Only in demo mode is there a button that clears the demo flags and returns to
				// normal content.
				ButtonViewDefault devloadButtonView = new ButtonViewDefault(currentDesignStylePage) { Button = { Text = GlobalResources.BackOnTelmerix } };

				devloadButtonView.Button.BackgroundColor = Color.FromHex(HexColorBlue);
				devloadButtonView.Button.TextColor = Color.White;

				devloadButtonView.Button.Clicked += LoadTelmerixClicked;

				contentLayout.Children.Add(devloadButtonView);
			}

			// Must run after the section above is built, because BuildLoginSection assigns the
			// entry fields that this fills.
			LoadCurrentValues();

			// Demo section with demo apps
			View demoSection = BuildDemoAppSection();
			// The section and its container field must exist before the API call below, since its
			// result fills this container.
			contentLayout.Children.Add(demoSection);

			ScrollView contentScrollView = new ScrollView { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, BackgroundColor = Color.White, Content = contentLayout };
			Content = pageBase.PreparePanel(contentScrollView, false);

			// Inform PageBase we are ready for init. (e.g. activity indicator)
			pageBase.OnAppearing();

			// Called last so the callback never meets a half-built page; async void means the
			// constructor does not wait for the call.
			ApiAccessWithHttpWebRequest();
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();
		}
		#endregion

		#region Events

		/// <summary>
		/// Stores the chosen app, switches to demo mode without an account, and clears Account and
		/// DataContentVersion before reloading the main page. Items that are not
		/// MobileAppIdentifier are ignored.
		/// </summary>
		private void DemoApps_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e.Item is MobileAppIdentifier selectedMobileAppIdentifier)
			{
				SaveCurrentValues(selectedMobileAppIdentifier);

				Settings.IsDemo = true;
				Settings.IsAccountApp = false;
				Settings.Account = null;
				Settings.DataContentVersion = null;

				Device.BeginInvokeOnMainThread(() => ((App)Application.Current).ReloadMainPage());
			}
		}
		/// <summary>
		/// Shows the waiting indicator, then queues an AllDemoApps call with language, device id
		/// and device name; PageBase delivers the outcome to this page's IApiCallerDone methods.
		/// </summary>
		private async void ApiAccessWithHttpWebRequest()
		{
			pageBase.ShowWaiting();

			CallerWaiting callerWaiting = new CallerWaiting(CallKind.AllDemoApps, UiHelper.LanguageForApiCall, true, UiHelper.DeviceId, UiHelper.DeviceName);
			await pageBase.EnqueueCaller(callerWaiting);
		}
		private void LoadCurrentValues()
		{
			if (!Settings.IsAccountApp)
			{
				userNameEntry.Text = Settings.DemoUserName;
				userPasswordEntry.Text = Settings.DemoUserPassword;
			}
		}

		/// <summary>
		/// Formats the version with the invariant culture so the stored string does not depend on
		/// the device locale.
		/// </summary>
		private void SaveCurrentValues(MobileAppIdentifier mobileAppIdentifier)
		{
			Settings.DemoApplicationId = mobileAppIdentifier.Id;
			Settings.DemoApplicationVersion = mobileAppIdentifier.Version.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Resets the stored demo app to id 0 and version "0", and keeps the typed credentials only
		/// when the login form exists.
		/// </summary>
		private void SaveCurrentValues()
		{
			Settings.DemoApplicationId = 0;
			Settings.DemoApplicationVersion = "0";

			if (!Settings.IsAccountApp)
			{
				Settings.DemoUserName = userNameEntry.Text;
				Settings.DemoUserPassword = userPasswordEntry.Text;
			}
		}

		/// <summary>
		/// Leaves IsDemo and IsAccountApp both true, so the reloaded page shows the info section in
		/// place of the login form.
		/// </summary>
		private void LoadDemoClicked(object sender, EventArgs e)
		{
			SaveCurrentValues();

			Settings.IsDemo = true;
			Settings.IsAccountApp = true;
			Settings.Account = null;
			Settings.DataContentVersion = null;

			Device.BeginInvokeOnMainThread(() => ((App)Application.Current).ReloadMainPage());
		}

		/// <summary>
		/// Turns demo mode off entirely; the credentials are saved first so the form is prefilled
		/// on the next visit.
		/// </summary>
		private void LoadTelmerixClicked(object sender, EventArgs e)
		{
			SaveCurrentValues();

			Settings.IsDemo = false;
			Settings.IsAccountApp = false;
			Settings.Account = null;
			Settings.DataContentVersion = null;

			Device.BeginInvokeOnMainThread(() => ((App)Application.Current).ReloadMainPage());
		}

		private void DisplayDemoApps()
		{
			// Only if we found something
			if (appsList != null)
				BuildDemoAppsGrid();
		}
		#endregion

		#region IApiCallerDone

		/// <summary>
		/// Also forwards to PageBase; the null-conditional keeps a hook that runs before pageBase
		/// is assigned from throwing.
		/// </summary>
		protected override void AppearedHook()
		{
			base.AppearedHook();
			pageBase?.OnAppearing();
		}

		protected override void DisappearedHook()
		{
			base.DisappearedHook();
			pageBase?.OnDisappearing();
		}

		public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
		{
			pageBase?.TaskDone(callerWaiting, result, raisedException);
		}

		/// <summary>
		/// Any invalid result closes this page by popping the navigation stack.
		/// </summary>
		public void CallInvalidResult(CallerWaiting callerWaiting, object result)
		{
			NavigationState.NavigationPage.Navigation.PopAsync();
		}
		/// <summary>
		/// Both app-list call kinds share one path. A result of another type yields null, so no
		/// grid is drawn and the spinner keeps running. The waiting indicator is hidden for every
		/// call kind.
		/// </summary>
		public void CallResultOk(CallerWaiting callerWaiting, object result)
		{
			switch (callerWaiting.CallKind)
			{
				case CallKind.AllApps:
				case CallKind.AllDemoApps:
					appsList = result as AppsList;

					// The grid is built through UiHelper.BeginInvokeOnMainThreadSafe because it
					// changes views, and this callback is not assumed to run on the UI thread.
					UiHelper.BeginInvokeOnMainThreadSafe(() => DisplayDemoApps());
					break;
			}
			pageBase?.HideWaiting();
		}

		/// <summary>
		/// Gives the caller a fixed fallback web address for this page.
		/// </summary>
		public Uri AlternativeWebpage(CallerWaiting callerWaiting)
		{
			// don't translate due technical url string
			return new Uri(string.Format(CultureInfo.InvariantCulture, "http://www.company.example/", UiHelper.LanguageForApiCall));
		}

		#endregion

		#region Sections

		/// <summary>
		/// Puts a padded stack into a single-cell grid whose padding of CorderWidth lets the grid's
		/// background show as a frame around the section.
		/// </summary>
		private View BuildInfoSection()
		{
			StackLayoutDefault contentLayout = new StackLayoutDefault
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.Fill,
				Padding = ContentPadding,
				BackgroundColor = Color.FromHex(HexColorBlue)
			};


			LabelViewDefault headlineLabelView = new LabelViewDefault(currentDesignStylePage)
			{
				HorizontalOptions = LayoutOptions.Center,
				Padding = 0,
				BackgroundColor = Color.Transparent,
				Label =
				{
					Text = GlobalResources.LoadedContent +" : " + LogicState.CurrentDataContent.Name,
					TextColor = Color.White,
					FontSize = DesignStyleHelper.TextSizePlatform("Default", typeof(Label)),
				}
			};
			contentLayout.Children.Add(headlineLabelView);

			Grid mainSectionLayout = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Fill,
				BackgroundColor = Color.FromHex("#787473"),
				RowSpacing = ContentSpacing,
				Padding = CorderWidth
			};
			mainSectionLayout.Children.Add(contentLayout);

			return mainSectionLayout;
		}

		/// <summary>
		/// Builds the login form; the entries are also kept in fields so Load/SaveCurrentValues can
		/// read and write them.
		/// </summary>
		private View BuildLoginSection()
		{
			StackLayoutDefault contentLayout = new StackLayoutDefault
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.Fill,
				Padding = ContentPadding,
				BackgroundColor = Color.FromHex(HexColorBlue)
			};

			LabelViewDefault headlineContentLabelView = new LabelViewDefault(currentDesignStylePage)
			{
				HorizontalOptions = LayoutOptions.Fill,
				Padding = 0,
				Label =
				{
					Text = GlobalResources.TelmerixAccount,
					TextColor = Color.White,
					BackgroundColor = Color.FromHex(HexColorBlue),
					FontSize = DesignStyleHelper.TextSizePlatform("Default", typeof(Label)),
				}
			};

			EntryViewDefault userNameContentEntryView = new EntryViewDefault(currentDesignStylePage)
			{
				HorizontalOptions = LayoutOptions.Fill,
				Entry =
				{
					BackgroundColor = Color.White,
					Keyboard = Keyboard.Email,
					Placeholder = GlobalResources.User
				}
			};
			userNameEntry = userNameContentEntryView.Entry;

			EntryViewDefault userPasswordEntryView = new EntryViewDefault(currentDesignStylePage)
			{
				HorizontalOptions = LayoutOptions.Fill,
				Entry =
				{
					BackgroundColor = Color.White,
					Placeholder = GlobalResources.Password,
					IsPassword = true
				}
			};
			userPasswordEntry = userPasswordEntryView.Entry;

			ButtonViewDefault loadButtonView = new ButtonViewDefault(currentDesignStylePage) { HorizontalOptions = LayoutOptions.Fill, Button = { Text = GlobalResources.LoadContent } };

			loadButtonView.Button.BackgroundColor = Color.FromHex(HexColorBlue);
			loadButtonView.Button.TextColor = Color.White;

			loadButtonView.Button.Clicked += LoadDemoClicked;

			// Pressing return in the user-name field moves focus to the password field.
			userNameContentEntryView.Entry.Completed += (sender, args) =>
			{
				userPasswordEntryView.Entry.Focus();
			};

			contentLayout.Children.Add(headlineContentLabelView);
			contentLayout.Children.Add(userNameContentEntryView);
			contentLayout.Children.Add(userPasswordEntryView);
			contentLayout.Children.Add(loadButtonView);

			Grid mainSectionLayout = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Fill,
				BackgroundColor = Color.FromHex("#787473"),
				RowSpacing = ContentSpacing,
				Padding = CorderWidth
			};
			mainSectionLayout.Children.Add(contentLayout);

			return mainSectionLayout;
		}

		/// <summary>
		/// Only the header with a running spinner is built here; the grid is appended after the API
		/// result arrives.
		/// </summary>
		private View BuildDemoAppSection()
		{
			StackLayoutDefault contentLayout = new StackLayoutDefault
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			StackLayout labelAndIndicatorLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Orientation = StackOrientation.Horizontal
			};

			demoAppsActivityIndicator = new ActivityIndicator { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, IsVisible = true, IsRunning = true };
			labelAndIndicatorLayout.Children.Add(demoAppsActivityIndicator);

			labelAndIndicatorLayout.Children.Add(new LabelViewDefault(currentDesignStylePage)
			{
				BackgroundColor = Color.Transparent,
				Label =
				{
					Text = GlobalResources.DemoApps,
					TextColor = Color.Black,
					FontSize = DesignStyleHelper.TextSizePlatform("Default", typeof(Label)),
				}
			});
			contentLayout.Children.Add(labelAndIndicatorLayout);

			demoAppsContainer = contentLayout;
			return contentLayout;
		}

		/// <summary>
		/// Lays the apps out row by row in two columns: with 5 apps, rowCount is Ceiling(5 / 2.0) =
		/// 3 and item index is row * 2 + col, so row 2 col 0 gets item 4 and row 2 col 1 (index 5)
		/// stays empty. An empty list gives no rows.
		/// </summary>
		private void BuildDemoAppsGrid()
		{
			double colCount = 2f;
			int rowCount = (int)Math.Ceiling(appsList.Apps.Count / colCount);

			Grid gridDemoApps = new Grid
			{
				VerticalOptions = LayoutOptions.Fill,
				BackgroundColor = Color.White,
				Padding = 10
			};

			for (int row = 0; row < rowCount; row++)
			{
				// Each row has a fixed height of 110, while the two star columns share the width
				// equally.
				gridDemoApps.RowDefinitions.Add(new RowDefinition
				{
					Height = new GridLength(110, GridUnitType.Absolute)
				});
			}

			for (int row = 0; row < colCount; row++)
			{
				gridDemoApps.ColumnDefinitions.Add(new ColumnDefinition
				{
					Width = new GridLength(1f, GridUnitType.Star)
				});
			}

			// add col
			for (int col = 0; col < colCount; col++)
			{
				// add row
				for (int row = 0; row < rowCount; row++)
				{
					int itemIndex = Convert.ToInt32((row * colCount) + col);

					// Last one maybe have no demo entry
					if (itemIndex < appsList.Apps.Count)
					{
						// Requests a square crop half the device width on each side, e.g. a width
						// of 720 asks for 360 by 360.
						int picturePixelWidthAndHeight = (int)UiHelper.DeviceWidth / 2;
						CachedImage appImage =
							new CachedImage
							{
								Source = new UriImageSource
								{
									CachingEnabled = true,
									CacheValidity = LogicConstants.ImageCacheForPictureTimeSpan,
									Uri = new Uri(ExternalApi.PictureAbsolutePathCropWidthHeight(appsList.Apps[itemIndex].Picture, picturePixelWidthAndHeight,
												  picturePixelWidthAndHeight, -1f))
								},
								Aspect = Aspect.AspectFit,
								WidthRequest = UiHelper.DeviceWidth / 2f,
								CacheDuration = LogicConstants.ImageCacheForIconTimeSpan,
								LoadingPlaceholder = "loading.png",
								ErrorPlaceholder = "logo_square.png"
							};

						TapGestureRecognizer appTapGestureRecognizer = new TapGestureRecognizer();
						// itemIndex is declared inside the loop, so each handler keeps its own
						// index, not the last one. Tapping reuses the list-tap handler with no
						// list view as sender.
						appTapGestureRecognizer.Tapped += (sender, args) => DemoApps_ItemTapped(this, new ItemTappedEventArgs(null, appsList.Apps[itemIndex]));
						appImage.GestureRecognizers.Add(appTapGestureRecognizer);

						gridDemoApps.Children.Add(appImage, col, row);
					}
				}
			}

			Grid mainSectionLayout = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = BackgroundColor = Color.FromHex("#787473"),
				Padding = 2
			};

			mainSectionLayout.Children.Add(gridDemoApps);

			// Hides the spinner only once the grid exists; when appsList is null this method is
			// never reached.
			demoAppsActivityIndicator.IsVisible = false;
			demoAppsContainer.Children.Add(mainSectionLayout);
		}
		#endregion

	}
}
