/*
 * Displays one project's details, fetched from the server as HTML plus flags that decide which
 * action buttons appear. The constructor builds a two-row grid, with an action stack above a web
 * view, and then GetContent queues a ProjectInfoRequest through PageBase. The reply comes back
 * through the IApiCallerDone methods. CallResultOk checks the reply for errors and warnings,
 * stores it, rebuilds the button stack and loads the HTML. The buttons open child pages and pass
 * data through the ObvaDexManager singleton. When a child page is popped and
 * RefreshDataAfterChildPop is true, the details are requested again.
 */
using System;
using WelvaVan.DataObjects.Business;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.ViewElement;
using Xamarin.Forms;
using WelvaVan.DataObjects;

namespace MobileApp.Specific.Ui.ObvaDex
{
    /// <summary>
    /// This page contains the informations (web content) of a selected project.
    /// <para>Only the user responsible for the project can modify some values of the project.</para>
    /// </summary>
    public class ProjectDetailObvaDex : ContentPageExtended, IApiCallerDone
    {
        #region Fields

        private PageBase pageBase;
        private DataContentPageElement contentElement;
        /// <summary>
        /// Map settings are read from the singleton once, when the page is created, and copied into
        /// every map page the map button opens.
        /// </summary>
        private DataContentPageElement mapContentElement = ObvaDexManager.Instance().MapContentElement;
        /// <summary>
        /// Static, so every construction overwrites it and all instances share the last style
        /// assigned. BuildLayout and the reply handler read it.
        /// </summary>
        private static DesignStylePage currentDesignStyleApp;

        private Grid generalGridLayout;
        private ButtonViewDefault mapButton;
        private ButtonViewDefault modifyButton;
        private ButtonViewDefault timeClockScanButton;
        private WebViewExtended webElement;
        private StackLayout stackLayoutActions;

        private bool firstAppearing = true;
        /// <summary>
        /// Read once at field initialisation. The modify handler writes this value back to the
        /// manager before opening the edit page.
        /// </summary>
        private int selectedProjectId = ObvaDexManager.Instance().SelectedProjectIdInPlanification;
        /// <summary>
        /// Stays null until the first reply that passes CheckIfNoWarningAndError. Each button
        /// handler returns early while it is null.
        /// </summary>
        private ProjectInfoResponse projectResponse;

        #endregion Fields

        /// <summary>
        /// This page contains the informations (web content) of a selected project.
        /// <para>Only the user responsible for the project can modify some values of the project.</para>
        /// </summary>
        /// <param name="contentElement">Values of the DataContentPageElement</param>
        /// <param name="isModal">Indicates if a page must be pop or not</param>
        /// <param name="pageAnimation">Animation type when pushing a new page</param>
        public ProjectDetailObvaDex(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation)
            : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            if (contentElement == null)
                throw new ArgumentNullException(nameof(contentElement));

            this.contentElement = contentElement;
            IsModal = isModal;

            // We must refresh the navigation and status bar look according to who calls this page
            UiHelper.RefreshNavigationAndStatusBar(contentElement);

            // PageBase must exist before PreparePanel wraps the layout and before GetContent,
            // which calls ShowWaiting and EnqueueCaller on it.
            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());

            // Must run before BuildLayout, which reads padding and button colours from this static
            // style.
            currentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
            BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Background.BackgroundColor);
            Title = UiHelper.FormatBarTitle(this.contentElement.Title, currentDesignStyleApp);
            Content = pageBase.PreparePanel(BuildLayout(), false);

            // Only queues the request. The buttons and HTML are filled in later, when CallResultOk
            // runs.
            GetContent();

            pageBase.OnAppearing();
        }

        #region Override Methods

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (firstAppearing)
            {
                firstAppearing = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public override void PageActivatedAfterChildPop()
        {
            base.PageActivatedAfterChildPop();

            // The flag works as a one-shot. It is cleared before reloading, so the next pop
            // reloads only if something sets it to true again. The map, modify and web-link
            // handlers reset it to false before pushing, so a reload happens only when the child
            // page sets it.
            if (ObvaDexManager.Instance().RefreshDataAfterChildPop)
            {
                ObvaDexManager.Instance().RefreshDataAfterChildPop = false;
                GetContent();
            }
        }

        #endregion Override Methods

        #region Private Methods

        /// <summary>
        /// Row 0 has automatic height and holds the action stack. Row 1 takes the remaining height
        /// for the web view. The three fixed buttons are created hidden and are not added to the
        /// stack here; CallResultOk adds them when the reply's flags allow.
        /// </summary>
        private View BuildLayout()
        {
            Thickness padding = currentDesignStyleApp.PaddingPlatform;
            Color buttonTextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.TextColor);
            Color buttonBackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor);

            generalGridLayout = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = padding,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true
            };
            generalGridLayout.ColumnDefinitions = new ColumnDefinitionCollection()
            {
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
            };
            generalGridLayout.RowDefinitions = new RowDefinitionCollection()
            {
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
            };


            webElement = new WebViewExtended()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            // Navigation requests made inside the web view are checked through this delegate.
            webElement.CheckRequestFeedback = new CheckRequest(CheckRequest);
            // Column 0, row 1: the star-sized row below the buttons.
            generalGridLayout.Children.Add(webElement, 0, 1);

            stackLayoutActions = new StackLayoutDefault()
            {
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                Margin = 0,
                Spacing = 0
            };
            // Column 0, row 0: the auto-sized row, so the stack's height follows the buttons that
            // are added to it.
            generalGridLayout.Children.Add(stackLayoutActions, 0, 0);

            mapButton = new ButtonViewDefault(currentDesignStyleApp)
            {
                Button =
                {
                    Text = GlobalResources.OpenMapAction,
                    TextColor = buttonTextColor,
                    BackgroundColor = buttonBackgroundColor,
                    VerticalOptions = LayoutOptions.Start,
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label))
                },
                VerticalOptions = LayoutOptions.Start,
                IsVisible = false
            };
            // Builds a map page element from the stored map settings, with one marker at the
            // project's coordinates labelled with the project name. The coordinates are cast to
            // float to fit the marker fields.
            mapButton.Button.Clicked += async (sender, e) =>
            {
                if (!DoubleTapChecker.CheckDoubleTap())
                    return;

                if (projectResponse == null)
                    return;

                DataContentPageElement contentElement = new DataContentPageElement
                {
                    Type = (int)MobileApp.Common.Enums.ElementType.Map,
                    MapZoomLevel = mapContentElement.MapZoomLevel,
                    MapShowUserLocation = mapContentElement.MapShowUserLocation,
                    MapType = mapContentElement.MapType,
                    MapZoomEnabled = mapContentElement.MapZoomEnabled,
                    MapShowTypeSwitch = mapContentElement.MapShowTypeSwitch,
                    Childs = new[]
                    {
                        new DataContentPageElement
                        {
                            Type = (int)MobileApp.Common.Enums.ElementType.MapMarker,
                            Subtype = 2,
                            Title = projectResponse.Label,
                            Subtitle = string.Empty,
                            Latitude = (float)projectResponse.Latitude,
                            Longitude = (float)projectResponse.Longitude
                        }
                    }
                };

                // Cleared so that returning from the map does not trigger a reload in
                // PageActivatedAfterChildPop.
                ObvaDexManager.Instance().RefreshDataAfterChildPop = false;
                Page page = PageManager.CreatePageElement(null, PageType.Normal, contentElement, null, false, false, PageAnimationType.SlideFromRight);
                page.Title = UiHelper.FormatBarTitle(projectResponse.Label, currentDesignStyleApp);
                await NavigationState.NavigationPage.Navigation.PushAsync(page);
            };

            modifyButton = new ButtonViewDefault(currentDesignStyleApp)
            {
                Button =
                {
                    TextColor = buttonTextColor,
                    BackgroundColor = buttonBackgroundColor,
                    VerticalOptions = LayoutOptions.Start,
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label))
                },
                VerticalOptions = LayoutOptions.Start,
                IsVisible = false
            };
            modifyButton.Button.Clicked += async (sender, e) =>
            {
                if (!DoubleTapChecker.CheckDoubleTap())
                    return;

                if (projectResponse == null)
                    return;

                ObvaDexManager.Instance().RefreshDataAfterChildPop = false;
                // The current content height is handed to the child page through the manager.
                ObvaDexManager.Instance().LayoutFullHeight = Content.Height;
                ObvaDexManager.Instance().SelectedProjectIdInPlanification = selectedProjectId;
                // The edit page is configured from the content element tagged
                // "obvadex.createnewproject". The create form is reused for modification.
                Page page = new CreateOrModifyProjectObvaDex(DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.createnewproject", false).Element, false, PageAnimationType.Default);
                // The title reuses the button text, which CallResultOk sets from
                // ModifyProjectLabel.
                page.Title = UiHelper.FormatBarTitle(modifyButton.Button.Text, currentDesignStyleApp);
                await NavigationState.NavigationPage.Navigation.PushAsync(page);
            };

            timeClockScanButton = new ButtonViewDefault(currentDesignStyleApp)
            {
                Button =
                {
                    TextColor = buttonTextColor,
                    BackgroundColor = buttonBackgroundColor,
                    VerticalOptions = LayoutOptions.Start,
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label))
                },
                VerticalOptions = LayoutOptions.Start,
                IsVisible = false
            };
            timeClockScanButton.Button.Clicked += async (sender, e) =>
            {
                if (!DoubleTapChecker.CheckDoubleTap())
                    return;

                if (projectResponse == null)
                    return;

                // The whole reply is passed through the manager instead of just the id. Unlike the
                // other handlers, this one leaves RefreshDataAfterChildPop unchanged.
                ObvaDexManager.Instance().ProjectInfoResponse = projectResponse;
                ObvaDexManager.Instance().LayoutFullHeight = Content.Height;
                Page page = new TimeClockProjectManagerObvaDex(DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.timeclockprojectmanager", false).Element, false, PageAnimationType.Default);
                page.Title = UiHelper.FormatBarTitle(projectResponse.Label, currentDesignStyleApp);
                // The second argument false pushes the page without animation.
                await NavigationState.NavigationPage.Navigation.PushAsync(page, false);
            };

            return generalGridLayout;
        }

        /// <summary>
        /// Passes each URL to the shared default check with null as the second argument, and
        /// returns its answer unchanged.
        /// </summary>
        private bool CheckRequest(string url)
        {
            return WebElement.DefaultCheckRequest(url, null);
        }

        /// <summary>
        /// The request is built on the main thread and uses the project id captured when the page
        /// was created. A later change to ObvaDexManager's selected id does not affect this
        /// page. The waiting indicator is shown before the call is queued, and the reply arrives
        /// through the IApiCallerDone methods.
        /// </summary>
        private void GetContent()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                ProjectInfoRequest request = new ProjectInfoRequest()
                {
                    EmployeeUser = Settings.Account.Email,
                    ProjectId = selectedProjectId
                };
                // CallKind.ObvaDexProjectDetail is the value CallResultOk matches against to
                // recognise this reply.
                CallerWaiting callerWaiting = new CallerWaiting(CallKind.ObvaDexProjectDetail, UiHelper.LanguageForApiCall, false, request);

                // The indicator is hidden at the end of CallResultOk.
                pageBase.ShowWaiting();
                await pageBase.EnqueueCaller(callerWaiting);
            });
        }

        #endregion Private Methods

        #region IApiCallerDone

        /// <summary>
        /// Forwards the completion unchanged. The null-conditional call does nothing if pageBase is
        /// null.
        /// </summary>
        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        /// <summary>
        /// Shows the same generic network-error alert whatever the result contains. The alert is
        /// dispatched to the main thread because this callback may arrive on another thread.
        /// </summary>
        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
                throw new ArgumentNullException(nameof(callerWaiting));

            Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
            });
        }

        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
                throw new ArgumentNullException(nameof(callerWaiting));

            // Replies of any other call kind skip straight to hiding the waiting indicator.
            if (callerWaiting.CallKind == CallKind.ObvaDexProjectDetail)
            {
                // A reply of another type, or one carrying errors or warnings, leaves
                // projectResponse and the current buttons and HTML unchanged.
                if (result is ProjectInfoResponse resultValue)
                {
                    if (CheckIfNoWarningAndError(resultValue))
                    {
                        // Assigned before the UI update is dispatched, so the button handlers see
                        // the new reply as soon as it is stored.
                        projectResponse = resultValue;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Cleared first so that a reload after a child pop does not duplicate
                            // buttons. A fixed button whose flag is now false is simply not
                            // re-added, even if an earlier reply made it visible.
                            stackLayoutActions.Children.Clear();

                            if (resultValue.ShowMapButton)
                            {
                                mapButton.IsVisible = true;
                                stackLayoutActions.Children.Add(mapButton);
                            }

                            if (resultValue.CanUserModifyProject)
                            {
                                modifyButton.IsVisible = true;
                                modifyButton.Button.Text = resultValue.ModifyProjectLabel;
                                stackLayoutActions.Children.Add(modifyButton);
                            }

                            if (resultValue.TimeClockScanActive)
                            {
                                timeClockScanButton.IsVisible = true;
                                timeClockScanButton.Button.Text = resultValue.ScanActionLabel;
                                stackLayoutActions.Children.Add(timeClockScanButton);
                            }

                            // One button is added per web link, in list order, below the fixed
                            // buttons. Its colours are copied from the map button so all actions
                            // look alike.
                            foreach (WelvaVan.DataObjects.Business.Containers.WebLinkContainer webLink in resultValue.WebLinks)
                            {
                                ButtonViewDefault button = new ButtonViewDefault(currentDesignStyleApp)
                                {
                                    Button =
                                    {
                                        Text = webLink.Label,
                                        TextColor = mapButton.Button.TextColor,
                                        BackgroundColor = mapButton.Button.BackgroundColor,
                                        VerticalOptions = LayoutOptions.Start,
                                        FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label))
                                    },
                                    VerticalOptions = LayoutOptions.Start
                                };
                                button.Button.Clicked += async (sender, e) =>
                                {
                                    if (!DoubleTapChecker.CheckDoubleTap())
                                        return;

                                    // Builds a URL page element for the link, with the external
                                    // browser toolbar and back/forward navigation hidden.
                                    DataContentPageElement contentElement = new DataContentPageElement
                                    {
                                        Id = -1,
                                        Title = UiHelper.FormatBarTitle(webLink.Label, null),
                                        Type = (int)MobileApp.Common.Enums.ElementType.Url,
                                        Subtype = 0,
                                        Url = webLink.WebLink,
                                        HideExternalBrowserToolBar = true,
                                        HideBackForwardNavigation = true
                                    };

                                    ObvaDexManager.Instance().RefreshDataAfterChildPop = false;
                                    Page page = PageManager.CreatePageElement(null, PageType.Normal, contentElement, null, true, false, PageAnimationType.Default);
                                    page.Title = webLink.Label;
                                    await NavigationState.NavigationPage.Navigation.PushAsync(page);
                                };
                                stackLayoutActions.Children.Add(button);
                            }

                            // The HTML is loaded after the buttons, replacing whatever the web
                            // view showed before.
                            HtmlWebViewSource htmlWebViewSource = new HtmlWebViewSource();
                            htmlWebViewSource.Html = projectResponse.HtmlString;
                            webElement.Source = htmlWebViewSource;
                        });
                    }
                }
            }

            // Runs for every reply that reaches this point, handled or not. The UI update is
            // queued to the main thread, so the indicator can be hidden before the buttons appear.
            pageBase?.HideWaiting();
        }

        /// <summary>
        /// Joins every error message and then every warning message, each followed by a newline.
        /// For example, errors "A" and "B" plus warning "C" give "A\nB\nC\n", which is shown in one
        /// alert, and the method returns false. Even an empty message adds a newline, so any entry
        /// at all makes the result false. Only when both lists are empty does it return true
        /// without an alert.
        /// </summary>
        public bool CheckIfNoWarningAndError(ResponseBase responseBase)
        {
            string errorsOrWarnings = string.Empty;
            foreach (var error in responseBase.Errors)
                errorsOrWarnings += error.Message + "\n";
            foreach (var warning in responseBase.Warnings)
                errorsOrWarnings += warning.Message + "\n";

            if (errorsOrWarnings != string.Empty)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, errorsOrWarnings, GlobalResources.Ok);
                });
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the same fixed address whatever callerWaiting is passed in.
        /// </summary>
        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            return new Uri("http://www.appvendor.example/");
        }

        #endregion IApiCallerDone
    }
}
