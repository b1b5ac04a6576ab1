/*
 * Builds a MAUI page that shows either the name of the loaded content (account-app mode) or a
 * username/password form, and under it a list of demo apps that it requests through the PageBase
 * call queue. Results come back through the IApiCallerDone methods: CallResultOk keeps the
 * AppsList and draws a two-column grid of tappable images on the main thread. Each of the three
 * ways to leave the page (tapping an app, loading with the entered credentials, or the extra
 * button shown in demo mode) follows the same steps. It writes Settings flags, clears the account
 * and content version, broadcasts "ClearContentForReload" and reloads the main page one second
 * later. The isDestroyed flag, set by PageDestroyedHook, stops late results from touching the
 * page.
 */
using System.Globalization;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls.Shapes;
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Logic.Helpers;
using MobileApp.Logic.Services;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation.Events;
using MobileApp.Ui.Services;
using Font = Microsoft.Maui.Font;

namespace MobileApp.Ui.Pages;

/// <summary>
/// The page implements IApiCallerDone so that it can receive the outcome of the demo-app request
/// queued in ApiAccessWithHttpWebRequest.
/// </summary>
public class DemoPage : ContentPageExtended, IApiCallerDone
{
    /// <summary>
    /// The blue fills the section backgrounds and buttons, and the gray shows as a frame around
    /// them.
    /// </summary>
    private const string HexColorBlue = "#1C90C9";
    private const string HexColorGray = "#787473";
    /// <summary>
    /// Used as the padding of the gray outer grids, so it sets the frame thickness; the app grid
    /// uses five times this value as its inner padding.
    /// </summary>
    private const int CorderWidth = 2;
    private const int ContentPadding = 10;
    private const int ContentSpacing = 20;

    /// <summary>
    /// Owns the waiting indicator, the call queue and cleanup, and wraps the page content.
    /// </summary>
    private PageBase pageBase;
    private DesignStylePage currentDesignStylePage;
    /// <summary>
    /// Stays null until CallResultOk receives a result; DisplayDemoApps draws nothing while it is
    /// null.
    /// </summary>
    private AppsList appsList;

    /// <summary>
    /// Assigned only by BuildLoginSection, so both entries stay null in account-app mode; every use
    /// checks Settings.IsAccountApp first.
    /// </summary>
    private Entry userNameEntry;
    private Entry userPasswordEntry;

    /// <summary>
    /// Set by BuildDemoAppSection; the app grid is appended to it once the list arrives.
    /// </summary>
    private VerticalStackLayout demoAppsContainer;
    private ActivityIndicator demoAppsActivityIndicator;

    /// <summary>
    /// Set by PageDestroyedHook and checked before a late API result is handled.
    /// </summary>
    private bool isDestroyed;

    /// <summary>
    /// The base page receives the same default page style that is stored below for the child
    /// controls.
    /// </summary>
    public DemoPage(INavigation navigation) : base(navigation, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
    {
        Title = UiHelper.FormatBarTitle(Translations.GlobalResources.MenuEntryDemo);

        currentDesignStylePage = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
        pageBase = new PageBase(this, true, currentDesignStylePage);

        // This must run before LoadCurrentValues, because building the login section is what
        // assigns the two entry fields.
        Grid loginOrInfoSection = Settings.IsAccountApp ? BuildInfoSection() : BuildLoginSection();

        VerticalStackLayout contentContainer = new VerticalStackLayout()
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Padding = ContentPadding,
            Spacing = ContentSpacing
        };
        contentContainer.Children.Add(loginOrInfoSection);

        // In demo mode an extra button returns to normal mode by clearing both IsDemo and
        // IsAccountApp.
        if (Settings.IsDemo)
        {
            ButtonDefault loadTelmerixButton = new ButtonDefault(currentDesignStylePage)
            {
                Text = Translations.GlobalResources.BackOnTelmerix,
                BackgroundColor = Color.FromArgb(HexColorBlue),
                TextColor = Colors.White
            };
            loadTelmerixButton.Clicked += LoadTelmerixClicked;
            contentContainer.Children.Add(loadTelmerixButton);
        }

        LoadCurrentValues();

        VerticalStackLayout demoAppSection = BuildDemoAppSection();
        contentContainer.Children.Add(demoAppSection);

        ScrollView scrollView = new ScrollView
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = Colors.White,
            Content = contentContainer
        };

        // The scroll view is wrapped by PageBase before it becomes the page content, and
        // appearance handling starts at once.
        Content = pageBase.PreparePanel(scrollView);
        pageBase.OnAppearing();

        // Because the method is async void, the constructor goes on without waiting for the
        // request.
        ApiAccessWithHttpWebRequest();

        // If the page was already marked destroyed by this point, release the PageBase resources
        // here as well.
        if (isDestroyed)
        {
            CleanUp();
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
    }

    /// <summary>
    /// Turns a tapped app into a reload of the app in demo mode; items that are not a
    /// MobileAppIdentifier are ignored.
    /// </summary>
    private void DemoApps_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        if (e.Item is MobileAppIdentifier mobileAppIdentifier)
        {
            SaveCurrentValues(mobileAppIdentifier);
            // Demo mode for a single app: IsDemo is set and IsAccountApp is cleared, unlike
            // LoadDemoClicked, which sets both.
            Settings.IsDemo = true;
            Settings.IsAccountApp = false;
            Settings.Account = null;
            Settings.DataContentVersion = null;
            // The clear message is sent first, and the reload runs one second later on the main
            // thread.
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                WeakReferenceMessenger.Default.Send(new InternalEvent { Parameter = false, Message = "ClearContentForReload" });
                await Task.Delay(1000);
                ((App)App.Current).ReloadMainPage(false);
            });
        }
    }

    private async void ApiAccessWithHttpWebRequest()
    {
        // The waiting indicator is shown here and hidden again in CallResultOk.
        pageBase.ShowWaiting();
        // Requests all demo apps, tagged with the API language and the device id and name.
        CallerWaiting callerWaiting = new CallerWaiting(CallKind.AllDemoApps, UiHelper.LanguageForApiCall, true, UiHelper.DeviceId, UiHelper.DeviceName);
        await pageBase.EnqueueCaller(callerWaiting);
    }

    /// <summary>
    /// Fills the form with the stored demo credentials, but only when the form exists.
    /// </summary>
    private void LoadCurrentValues()
    {
        if (!Settings.IsAccountApp)
        {
            userNameEntry.Text = Settings.DemoUserName;
            userPasswordEntry.Text = Settings.DemoUserPassword;
        }
    }

    /// <summary>
    /// Stores the chosen app; the version is formatted with the invariant culture, so the saved
    /// text does not depend on the device's number format.
    /// </summary>
    private static void SaveCurrentValues(MobileAppIdentifier mobileAppIdentifier)
    {
        Settings.DemoApplicationId = mobileAppIdentifier.Id;
        Settings.DemoApplicationVersion = mobileAppIdentifier.Version.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Resets the chosen app to 0 / "0" so that no single demo app is selected, and keeps whatever
    /// was typed in the form.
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
    /// Loads content for the entered credentials: it sets IsDemo and IsAccountApp, so after the
    /// reload the page shows the info section instead of the form.
    /// </summary>
    private void LoadDemoClicked(object sender, EventArgs e)
    {
        SaveCurrentValues();
        Settings.IsDemo = true;
        Settings.IsAccountApp = true;
        Settings.Account = null;
        Settings.DataContentVersion = null;
        UiHelper.BeginInvokeOnMainThreadSafe(async () =>
        {
            WeakReferenceMessenger.Default.Send(new InternalEvent { Parameter = false, Message = "ClearContentForReload" });
            await Task.Delay(1000);
            ((App)App.Current).ReloadMainPage(false);
        });
    }

    private void LoadTelmerixClicked(object sender, EventArgs e)
    {
        SaveCurrentValues();
        Settings.IsDemo = false;
        Settings.IsAccountApp = false;
        Settings.Account = null;
        Settings.DataContentVersion = null;
        UiHelper.BeginInvokeOnMainThreadSafe(async () =>
        {
            WeakReferenceMessenger.Default.Send(new InternalEvent { Parameter = false, Message = "ClearContentForReload" });
            await Task.Delay(1000);
            ((App)App.Current).ReloadMainPage(false);
        });
    }

    private void DisplayDemoApps()
    {
        if (appsList != null)
        {
            BuildDemoAppsGrid();
        }
    }

    /// <summary>
    /// PageBase gets OnAppearing here on every appearance, and once more in the constructor.
    /// </summary>
    protected override void AppearedHook()
    {
        base.AppearedHook();
        pageBase?.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
    }

    /// <summary>
    /// Marks the page destroyed before cleanup, so a result arriving later is ignored by
    /// CallResultOk.
    /// </summary>
    protected override void PageDestroyedHook()
    {
        base.PageDestroyedHook();
        isDestroyed = true;
        CleanUp();
    }

    private void CleanUp()
    {
        // Any exception from PageBase cleanup is swallowed, so a failure there never escapes
        // teardown or the constructor.
        try
        {
            pageBase?.CleanUp();
        }
        catch (Exception)
        {
        }
    }

    // Interface IApiCallerDone
    // =====================================================================================
    public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
    {
        // Completion is passed on to PageBase unchanged.
        pageBase?.TaskDone(callerWaiting, result, raisedException);
    }

    public void CallInvalidResult(CallerWaiting callerWaiting, object result)
    {
        // An invalid result closes this page by popping it from the navigation stack.
        NavigationLocal.PopAsync();
    }

    // Asynchronous treatment
    // ---------------------------------------------------------------------------------------
    public void CallResultOk(CallerWaiting callerWaiting, object result)
    {
        // A result arriving after teardown does nothing, and the waiting indicator is not touched
        // either.
        if (isDestroyed)
        {
            return;
        }

        ArgumentNullException.ThrowIfNull(callerWaiting);

        // Both AllApps and AllDemoApps are accepted; a result of another type leaves appsList null
        // and nothing is drawn.
        if (callerWaiting.CallKind == CallKind.AllApps || callerWaiting.CallKind == CallKind.AllDemoApps)
        {
            appsList = result as AppsList;
            // The grid is built on the main thread because it creates and adds views.
            UiHelper.BeginInvokeOnMainThreadSafe(DisplayDemoApps);
        }
        // The waiting indicator is hidden for every call kind that reaches this point.
        pageBase?.HideWaiting();
    }

    public Uri AlternativeWebpage(CallerWaiting callerWaiting)
    {
        return new Uri(string.Format(CultureInfo.InvariantCulture, "https://customer.example/app/", UiHelper.LanguageForApiCall));
    }

    // Construction of the elements of the page
    private Grid BuildInfoSection()
    {
        // The blue stack sits inside a gray grid whose padding is CorderWidth, which draws a
        // 2-unit gray frame.
        VerticalStackLayout contentContainer = new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            Padding = ContentPadding,
            BackgroundColor = Color.FromArgb(HexColorBlue),
        };

        LabelDefault tableTitle = new LabelDefault(currentDesignStylePage)
        {
            HorizontalOptions = LayoutOptions.Center,
            Padding = 0,
            Text = Translations.GlobalResources.LoadedContent + " : " + LogicState.CurrentDataContent.Name,
            TextColor = Colors.White,
            BackgroundColor = Colors.Transparent,
            FontSize = DesignStyleHelper.TextSizePlatform("Default", typeof(Label))
        };
        contentContainer.Children.Add(tableTitle);

        Grid paddingContainer = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = Color.FromArgb(HexColorGray),
            RowSpacing = ContentSpacing,
            Padding = CorderWidth
        };

        paddingContainer.Children.Add(contentContainer);

        return paddingContainer;
    }

    private Grid BuildLoginSection()
    {
        VerticalStackLayout contentContainer = new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            Padding = ContentPadding,
            BackgroundColor = Color.FromArgb(HexColorBlue),
        };

        LabelDefault tableTitle = new LabelDefault(currentDesignStylePage)
        {
            HorizontalOptions = LayoutOptions.Fill,
            Padding = 0,
            Text = Translations.GlobalResources.TelmerixAccount,
            TextColor = Colors.White,
            Margin = new Thickness(0, 0, 0, 5),
            BackgroundColor = Color.FromArgb(HexColorBlue),
            FontSize = DesignStyleHelper.TextSizePlatform("Default", typeof(Label))
        };

        EntryContainerDefault emailEntryContainer = new EntryContainerDefault(currentDesignStylePage)
        {
            HorizontalOptions = LayoutOptions.Fill,
            BackgroundColor = Colors.White,
            EntryDefault =
            {
                Keyboard = Keyboard.Email,
                Placeholder = Translations.GlobalResources.User,
            },
            Padding = new Thickness(10, 0)
        };
        // The inner Entry is kept so that the credentials can be loaded and saved later.
        userNameEntry = emailEntryContainer.EntryDefault;

        PassordEntryContainerDefault passwordEntryContainer = new PassordEntryContainerDefault(currentDesignStylePage)
        {
            HorizontalOptions = LayoutOptions.Fill,
            BackgroundColor = Colors.White,
            EntryDefault =
            {
                Placeholder = Translations.GlobalResources.Password,
                IsPassword = true
            },
            Padding = new Thickness(10, 0)
        };
        userPasswordEntry = passwordEntryContainer.EntryDefault;

        ButtonDefault loginButton = new ButtonDefault(currentDesignStylePage)
        {
            HorizontalOptions = LayoutOptions.Fill,
            Text = Translations.GlobalResources.LoadContent,
            BackgroundColor = Color.FromArgb(HexColorBlue),
            TextColor = Colors.White
        };
        loginButton.Clicked += (LoadDemoClicked);

        contentContainer.Children.Add(tableTitle);
        // The entries are listed in on-screen order, username before password, and passed with the
        // login button to UiHelper.ImplementNextFocus.
        List<Entry> inputs = new List<Entry>();
        contentContainer.Children.Add(emailEntryContainer);
        contentContainer.Children.Add(passwordEntryContainer);
        inputs.Add(emailEntryContainer.EntryDefault);
        inputs.Add(passwordEntryContainer.EntryDefault);
        contentContainer.Children.Add(loginButton);
        UiHelper.ImplementNextFocus(inputs, loginButton);

        Grid paddingContainer = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = Color.FromArgb(HexColorGray),
            RowSpacing = ContentSpacing,
            Padding = CorderWidth,
        };

        paddingContainer.Children.Add(contentContainer);
        return paddingContainer;
    }

    private VerticalStackLayout BuildDemoAppSection()
    {
        VerticalStackLayout mainContainer = new VerticalStackLayout()
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
        };

        StackLayout titleContainer = new StackLayout()
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Orientation = StackOrientation.Horizontal
        };

        // Visible and running from the start so that it shows while the app list loads;
        // BuildDemoAppsGrid hides it.
        demoAppsActivityIndicator = new ActivityIndicator
        {
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Center,
            IsVisible = true,
            IsRunning = true
        };

        titleContainer.Children.Add(demoAppsActivityIndicator);

        LabelDefault demoTitle = new LabelDefault(currentDesignStylePage)
        {
            BackgroundColor = Colors.Transparent,
            Text = Translations.GlobalResources.DemoApps,
            TextColor = Colors.Black,
            FontSize = DesignStyleHelper.TextSizePlatform("Default", typeof(Label))
        };

        titleContainer.Children.Add(demoTitle);

        mainContainer.Children.Add(titleContainer);
        // The container is kept so that BuildDemoAppsGrid can append the grid under this title
        // row.
        demoAppsContainer = mainContainer;

        return mainContainer;
    }

    private void BuildDemoAppsGrid()
    {
        // Despite its name, nbColumns below counts grid rows: for 5 apps it is ceil(5 / 2) = 3
        // rows of two cells.
        double nbHorizontalItems = 2;
        int nbColumns = (int)Math.Ceiling(appsList.Apps.Count / nbHorizontalItems);
        Grid contentContainer = new Grid
        {
            VerticalOptions = LayoutOptions.Fill,
            Padding = CorderWidth * 5,
            BackgroundColor = Colors.White
        };

        for (int rowi = 0; rowi < nbColumns; rowi++)
        {
            // Each row has a fixed height of 110 units, and the two star columns share the width
            // equally.
            contentContainer.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(110, GridUnitType.Absolute)
            });
        }

        for (int coli = 0; coli < nbHorizontalItems; coli++)
        {
            contentContainer.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star)
            });
        }

        for (int rowIndex = 0; rowIndex < nbHorizontalItems; rowIndex++)
        {
            for (int colIndex = 0; colIndex < nbColumns; colIndex++)
            {
                // rowIndex is the column (0 or 1) and colIndex is the row, so items fill left to
                // right and then downward: item 3 is colIndex 1 * 2 + rowIndex 1, the right cell
                // of the second row.
                int itemIndex = Convert.ToInt32((colIndex * nbHorizontalItems) + rowIndex);

                // Skips the empty last cell when the number of apps is odd.
                if (itemIndex < appsList.Apps.Count)
                {
                    // Half the device width, truncated to an int, is requested as the SVG size to
                    // match the two columns.
                    int maxWidthRequest = (int)UiHelper.DeviceWidth / 2;
                    CachedImage image = new CachedImage()
                    {
                        Source = PictureHelper.SafeUriImageSourceForSvg(appsList.Apps[itemIndex].Picture, maxWidthRequest, maxWidthRequest),
                        Aspect = Aspect.AspectFit,
                        WidthRequest = UiHelper.DeviceWidth / 2,
                        CacheDuration = LogicConstants.ImageCacheForIconTimeSpan,
                        LoadingPlaceholder = "loading.png",
                        ErrorPlaceholder = "logo_square.png"
                    };
                    TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                    // itemIndex is declared inside the loop, so each handler keeps its own index.
                    tapGestureRecognizer.Tapped += (sender, e) => DemoApps_ItemTapped(this, new ItemTappedEventArgs(null, appsList.Apps[itemIndex], itemIndex));
                    image.GestureRecognizers.Add(tapGestureRecognizer);

                    // Grid.Add takes the column first and then the row.
                    contentContainer.Add(image, rowIndex, colIndex);
                }
            }
        }

        Grid paddingContainer = new Grid
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            BackgroundColor = Color.FromArgb(HexColorGray),
            Padding = CorderWidth
        };

        paddingContainer.Children.Add(contentContainer);

        // The indicator is hidden only after the grid has been built.
        demoAppsActivityIndicator.IsVisible = false;
        demoAppsContainer.Children.Add(paddingContainer);
    }
}
