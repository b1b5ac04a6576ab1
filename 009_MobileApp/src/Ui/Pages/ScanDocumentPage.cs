/*
 * Shows a page that, after a short UI animation delay, runs the document scanner through the
 * IScanFlowHook dependency service. It stores the scanned file path in the static LastScanDocument
 * and then pops itself off the navigation stack. The constructor does all the work: it applies the
 * element's design style, sets an empty two-column, two-row grid as content, and schedules the
 * scan. Scanning runs only when the static licence flag in SpecificCommonConstants is set. The
 * page also implements IApiCallerDone, so API callbacks can hide the waiting state and show error
 * or warning alerts.
 */
using System;
using System.Threading.Tasks;
using WelvaVan.DataObjects;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Geometry;
using MobileApp.Logic.Services;
using MobileApp.PlatformsHooks;
using MobileApp.Specific.Common;
using MobileApp.Translations;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.PageElements;

namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// The static design styles are overwritten by every new instance, and LastScanDocument carries
    /// the result to whichever page reads it after this one pops.
    /// </summary>
    public class ScanDocumentPage : ContentPageExtended, IApiCallerDone
    {
        /// <summary>
        /// Resolved once per instance when the page is created.
        /// </summary>
        readonly IScanFlowHook scanFlow = DependencyService.Get<IScanFlowHook>();
        private bool firstAppearing = true;
        private PageBase? pageBase = null;
        private DataContentPageElement contentElement;
        static private DesignStylePage? currentDesignStyleContainer = null;
        static private DesignStylePage? currentDesignStyleApp = null;

        public static bool OpenScanTargetPickup { get; set; } = false;
        public static string? LastScanDocument { get; set; } = null;

        //----------------------------------------------------------------------
        /// <summary>
        /// Constructor
        /// </summary>
        public ScanDocumentPage(INavigation navigation, DataContentPageElement contentElement) : base(navigation, contentElement)
        {
            if (contentElement == null)
                throw new ArgumentNullException("contentElement");

            this.contentElement = contentElement;

            // Must be called after the constructor to have the header well initializer on IOS (call ShellItem.SetValue(NavigationBar.IsVisibleProperty, visibleProperty);)
            UiHelper.RefreshNavigationAndStatusBar(contentElement.DesignStylePageSafe(), barTextLabel: null);

            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());
            // Must be set before BuildLayout runs, because BuildLayout reads PaddingPlatform from
            // it.
            currentDesignStyleContainer = this.contentElement.DesignStylePageSafe();
            currentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

            // Design style
            BackgroundColor = currentDesignStyleContainer.Background.BackgroundColor.ConvertFromHex();

            // Title bar
            this.Title = UiHelper.FormatBarTitle(this.contentElement.Title, currentDesignStyleApp);

            Content = pageBase.PreparePanel(BuildLayout(), false);

            // The delay's continuation runs off the UI thread, so the scan itself is marshalled
            // back to the main thread. The page pops itself whatever the outcome: success, no
            // licence or an exception.
            _=Task.Delay(UiConstants.DelayForUiAnimationApiCall).ContinueWith(task =>
            {
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    try
                    {
                        if (SpecificCommonConstants.GeniusScanLicenceLoaded == false)
                        {
                            string? key = null;
                            if (String.IsNullOrEmpty(key) == false)
                            {
                                try
                                {
                                    await scanFlow.Init(key);

                                    // The flag is static, so initialisation succeeds at most once
                                    // per app run; a failed Init only logs and leaves the flag
                                    // false, which skips scanning and lets the next page try
                                    // again.
                                    SpecificCommonConstants.GeniusScanLicenceLoaded = true;
                                }
                                catch(Exception ex)
                                {
                                    Console.WriteLine("Error initialising Genius Scan SDK: " + ex.Message);
                                }
                            }
                        }

                        if (SpecificCommonConstants.GeniusScanLicenceLoaded == true)
                        {
                            LastScanDocument = null;
                            LastScanDocument = await scanFlow.StartScanning();

                            if ((string.IsNullOrEmpty(LastScanDocument) == false) && (LastScanDocument.StartsWith("file://")))
                                LastScanDocument = LastScanDocument.Substring("file://".Length);
                        }
                    }
                    catch (Exception ec)
                    {
                        // An exception whose message contains "cancel" in any case, for example
                        // "User cancelled", is taken as a user cancel and shows no alert; any
                        // other message is shown as is.
                        if(ec.Message.ToUpperInvariant().Contains("CANCEL") == false)
                            await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, ec.Message, GlobalResources.Ok);
                    }

                    await NavigationLocal.PopAsync();
                });
            });

            // Called from the constructor directly, separately from the page's own OnAppearing
            // override.
            pageBase.OnAppearing();
        }

        //----------------------------------------------------------------------
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (firstAppearing == true)
            {
                firstAppearing = false;
            }
        }

        //----------------------------------------------------------------------
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        //----------------------------------------------------------------------
        public override void PageActivatedAfterChildPop(INavigation navigation)
        {
            base.PageActivatedAfterChildPop(navigation);
            // Runs each time a child page pushed from this page is popped and this page becomes
            // active again.
            GetContent();
        }

        //----------------------------------------------------------------------
        protected override void AddNecessaryToolBarItemCustomHook(Page? page, DataContentPageElement? dataContentPageElement)
        {
            DisplayToolbar();
        }

        //----------------------------------------------------------------------
        private void DisplayToolbar()
        {
        }

        //----------------------------------------------------------------------
        private View BuildLayout()
        {
            DesignStylePage? element = contentElement.DesignStylePageSafe();

            DesignStylePage? designStylePage = contentElement!.DesignStylePageSafe();
            Thickness designStylePageFilling = currentDesignStyleContainer!.PaddingPlatform;

            // Two equal star columns over an auto-height row and a star row, with a fixed margin
            // of 20 on all sides.
            Grid grid =new Grid()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Star),
                    },
                    new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    }
                },
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Auto)
                    },
                    new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    }
                },
                Margin = new Thickness(20d),
            };

            return grid;
        }

        //----------------------------------------------------------------------
        private void GetContent()
     {
     }

        //----------------------------------------------------------------------
        #region IApiCallerDone Interface
        //----------------------------------------------------------------------
        public void TaskDone(CallerWaiting callerWaiting, object result, Exception? raisedException)
        {
            // Completion is forwarded to PageBase; without a PageBase it is ignored.
            pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        //----------------------------------------------------------------------
        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            // Any invalid result is reported to the user as a generic network error; the result
            // itself is never shown.
            if (callerWaiting == null)
                throw new ArgumentNullException("callerWaiting");

            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                await NavigationState.NavigationPage!.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
            });
        }

        //----------------------------------------------------------------------
        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
                throw new ArgumentNullException("callerWaiting");

            // A successful call only hides the waiting indicator; the result is not used here.
            pageBase?.HideWaiting();
        }

        //----------------------------------------------------------------------
        public bool CheckIfNoWarningAndError(ResponseBase responseBase)
        {
            // Both Errors and Warnings must be non-null. Errors are listed before warnings, one
            // message per line; for example, error X and warning Y give "X\nY\n". Any collected
            // text shows one alert asynchronously and returns false.
            string errorsOrWarnings = string.Empty;

            foreach (ResponseStatusItem status in responseBase.Errors!)
                errorsOrWarnings += status.Message + "\n";
            foreach (ResponseStatusItem status in responseBase.Warnings!)
                errorsOrWarnings += status.Message + "\n";

            if (!string.IsNullOrEmpty(errorsOrWarnings))
            {
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    await NavigationState.NavigationPage!.DisplayAlert(GlobalResources.GeneralInformation, errorsOrWarnings, GlobalResources.Ok);
                });
                return false;
            }

            return true;
        }

        //----------------------------------------------------------------------
        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            // The same fixed URI is returned whatever callerWaiting holds.
            return new Uri("https://customer.example/app/");
        }
        #endregion
    }
}
