/*
 * Shows a list of days awaiting validation for one of three modes, each row holding a state icon,
 * a time text and a progress bar. The static ViewSubKindInstance chooses which request
 * UpdateContent queues through pageBase. Superior and project-manager modes send the employee and
 * project ids captured when the page was built. The employee rejected-days mode sends the employee
 * chosen in the popup picker. CallResultOk matches the CallKind, refills the shared item list and
 * rebuilds the list view; in rejected-days mode it also stores the context employees and adds a
 * "People" toolbar item that opens the picker, whose confirm callback reruns UpdateContent.
 * Tapping a row writes the day and mode flags into the ObvaDexManager singleton, then pushes the
 * day detail page that reads them.
 */
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Ui;
using MobileApp.Ui.ViewElement;
using Newtonsoft.Json;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MobileApp.Specific.Ui.ObvaDex
{
    /// <summary>Content page content page of the Swiss Worktime Validation Days </summary>
    public class ValidationDaysObvaDex : MobileApp.Ui.Extension.ContentPageExtended, MobileApp.Logic.Service.IApiCallerDone
    {
        /// <summary>
        /// Page mode; it picks the request UpdateContent sends and which fields and flags a row tap
        /// writes into ObvaDexManager.
        /// </summary>
        internal enum ViewSubKind
        {
            SuperiorValidation = 0, ProjectManagerValidation = 1, EmployeeRejectedDays = 2
        }
        
        // BO
        /// <summary> The page base.</summary>
        private MobileApp.Ui.PageBase pageBase;
        /// <summary>The Content page element.</summary>
        private MobileApp.Common.ApiContainer.DataContentPageElement contentElement;
        /// <summary>The ListeView design</summary>
        private static MobileApp.Common.ApiContainer.DesignStylePage currentDesignStyleList;
        /// <summary>
        /// Application-wide default page style, as opposed to the list style above. Both fields are
        /// static, so each new page instance overwrites the values shared by every instance and by
        /// the cells.
        /// </summary>
        private static MobileApp.Common.ApiContainer.DesignStylePage currentDesignStyleApp;
        /// <summary>The list of days</summary>
        private MobileApp.Ui.DefaultView.ListViewDefault listView;
        /// <summary>
        /// Items bound to the list view. The same instance is cleared and refilled on each
        /// successful response, then bound to a freshly built list view.
        /// </summary>
        private List<ValidationProgressBarCellElement> list;
        /// <summary>The page layout</summary>
        private Xamarin.Forms.Grid generalGridLayout;
        /// <summary> The title label. </summary>
        private MobileApp.Ui.DefaultView.LabelExtendedViewDefault titleLabel;
        /// <summary>
        /// Popup employee picker whose callbacks close the popup. It is set to null in
        /// PageDestroyedHook after its view is cleaned up.
        /// </summary>
        private MobileApp.Specific.Ui.ObvaDex.EmployeeContextObvaDex employeeContextObvaDex;
        /// <summary>
        /// Picker view obtained once in BuildLayout and reused as the content of every popup page
        /// the People toolbar item pushes.
        /// </summary>
        private Xamarin.Forms.View contextPickerView;       
        /// <summary>
        /// True while the picker popup is on screen, so the back button closes the popup instead of
        /// the page.
        /// </summary>
        private bool popupDisplayed;        

        private bool firstAppearing = true;
        /// <summary>
        /// Set once a rejected-days response has been shown. AddToolbarItems then removes the
        /// People item and resets the context employee when the response lists no employees.
        /// </summary>
        private bool responseReceivedAfterCall;

        /// <summary>
        /// Static, so the mode outlives each page instance. EmployeeRejectedDays is only ever set
        /// from outside this class and is kept by the constructor; the other two modes are
        /// recomputed there from the selected project.
        /// </summary>
        internal static ViewSubKind ViewSubKindInstance { get; set; }
        /// <summary>
        /// Field initializers snapshot the manager's project and employee when the instance is
        /// created. Later manager changes are not seen by this page, and a row tap writes these
        /// snapshots back. A project id of -1 means no project.
        /// </summary>
        private int selectedProjectId = ObvaDexManager.Instance().SelectedProjectId;
        private int selectedEmployeeId = ObvaDexManager.Instance().SelectedEmployeeId;
        /// <summary>
        /// Employees offered in the picker, taken from the last rejected-days response; null until
        /// one arrives.
        /// </summary>
        private List<EmployeeContainer> employeesForContext;

        ///<summary>Constructor</summary>
        public ValidationDaysObvaDex(MobileApp.Common.ApiContainer.DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            if (contentElement == null) { throw new ArgumentNullException(nameof(contentElement)); }

            // BO
            this.contentElement = contentElement;
            this.IsModal = isModal;

            // Bar colours are refreshed from this element before any layout is built.
            MobileApp.Ui.Helper.UiHelper.RefreshNavigationAndStatusBar(contentElement);

            // pageBase shows and hides the waiting indicator and queues the API calls made in
            // UpdateContent.
            this.pageBase = new MobileApp.Ui.PageBase(this, true, contentElement.DesignStylePageSafe());
            // The list style comes from this page element and the app style from the current data
            // content. Cells read the list style again through the static Element.
            currentDesignStyleList = contentElement.DesignStylePageSafe();
            currentDesignStyleApp = MobileApp.Logic.LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
            // The picker must exist before BuildLayout runs, because BuildLayout asks it for its
            // view.
            employeeContextObvaDex = new EmployeeContextObvaDex(currentDesignStyleApp, EmployeeContextChanged, EmployeeContextCancelled);

            this.BackgroundColor = MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Background.BackgroundColor);
            this.Title = MobileApp.Ui.Helper.UiHelper.FormatBarTitle(string.Empty, currentDesignStyleApp);
            // The list view itself is not built here. Row 1 of the grid stays at zero height until
            // the first successful response.
            this.Content = this.pageBase.PreparePanel(this.BuildLayout(), false);
            list = new List<ValidationProgressBarCellElement>();

            // Example: with SelectedProjectId 12 the mode becomes ProjectManagerValidation, and
            // with -1 it becomes SuperiorValidation. A rejected-days mode set beforehand is left
            // untouched.
            if (ViewSubKindInstance != ViewSubKind.EmployeeRejectedDays)
            {
                if (selectedProjectId != -1)
                {
                    ViewSubKindInstance = ViewSubKind.ProjectManagerValidation;
                }
                else
                {
                    ViewSubKindInstance = ViewSubKind.SuperiorValidation;
                }
            }

            // The first request is queued here, before pageBase is told the page appears.
            this.UpdateContent();
            this.pageBase.OnAppearing();
        }

        /// <summary>Triggered before the page appears.</summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (this.firstAppearing == true)
            {
                this.firstAppearing = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
		
        /// <summary>
        /// Reloads after a child page is popped, for example on return from the day detail, so
        /// states changed there are shown.
        /// </summary>
        public override void PageActivatedAfterChildPop()
        {
            base.PageActivatedAfterChildPop();

            this.UpdateContent();
        }

        protected override void PageDestroyedHook()
        {
            base.PageDestroyedHook();
            
            // CleanUp receives the popup view so the picker can detach it. Clearing the field
            // keeps a second destroy call from cleaning up again.
            if (employeeContextObvaDex != null)
            {
                employeeContextObvaDex.CleanUp(contextPickerView);
                employeeContextObvaDex = null;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // While the picker popup is open, the back button only closes it and returns true, so
            // the page stays. The flag is cleared inside the posted action.
            if (popupDisplayed)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    popupDisplayed = false;
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(MobileApp.Ui.Container.NavigationState.NavigationPage.Navigation);
                });
                return true;
            }
            
            return base.OnBackButtonPressed();
        }

        /// <summary>Build the layout for the provided element</summary>
        /// <returns>The data item layout</returns>
        private View BuildLayout()
        {
            // Title padding adds 5 on each side and 10 at top and bottom. Example: platform
            // padding 8 gives 13 left/right and 18 top/bottom.
            Thickness paddingPlatform = currentDesignStyleApp.PaddingPlatform;
            Thickness paddingPlatformTitle = new Thickness(paddingPlatform.Left + 5, paddingPlatform.Top + 10, paddingPlatform.Right + 5, paddingPlatform.Bottom + 10);

            Thickness contextTitleMargin = new Thickness(paddingPlatform.Left + 5, paddingPlatform.Top + 5, paddingPlatform.Right + 5, paddingPlatform.Bottom + 5);
            // Row 0 (auto) holds the subtitle label and collapses to 0 when a response has no
            // subtitle. Row 1 starts at zero height and receives the list view's computed height
            // after each response.
            generalGridLayout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = paddingPlatform,
                ColumnSpacing = 0, RowSpacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },
                RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }, new RowDefinition { Height = new GridLength(0, GridUnitType.Absolute) } }
            };
            titleLabel = new MobileApp.Ui.DefaultView.LabelExtendedViewDefault(currentDesignStyleApp.List.ItemTitleLineCount, currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                Padding = paddingPlatformTitle,
                IsClippedToBounds = true,
                Label =
                {
                    Text = string.Empty,
                    TextColor = MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Text.TextColor),
                    FontSize = MobileApp.Common.ApiContainer.DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Start
                }
            };
            this.titleLabel.Label.VerticalOptions = LayoutOptions.CenterAndExpand;

            // The Grid.Children.Add overload takes left, right, top and bottom, so this places the
            // label in column 0, row 0.
            this.generalGridLayout.Children.Add(this.titleLabel, 0, 1, 0, 1);
            
            // The picker view is created here but not added to the grid; it is only shown as popup
            // content.
            this.contextPickerView = this.employeeContextObvaDex.ContextPickerView();

            // The list view gets a fixed height covering all its rows, so scrolling is done by
            // this outer scroll view.
            return new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Content = this.generalGridLayout
            };
        }
        /// <summary>
        /// Rebuilds the list view from scratch on each response, because its height depends on the
        /// current item count. The previous view is removed from the grid first so only one
        /// occupies row 1.
        /// </summary>
        private void CreateAndAddListView()
        {

            if (this.listView != null)
            {
                this.generalGridLayout.Children.Remove(this.listView);
                this.listView = null;
            }

            this.listView = new MobileApp.Ui.DefaultView.ListViewDefault(currentDesignStyleList);
            this.listView.VerticalOptions = LayoutOptions.Start;
            this.listView.HorizontalOptions = LayoutOptions.FillAndExpand;
            // Row height is the platform row height plus the item's top and bottom padding,
            // rounded. Example: 60 + 4 + 4 gives 68.
            this.listView.RowHeight = (int)Math.Round(currentDesignStyleList.List.RowHeightPlatform + currentDesignStyleList.List.ItemPaddingPlatform.Top + currentDesignStyleList.List.ItemPaddingPlatform.Bottom);
            // Total height is row height times item count; on Android one extra unit per row is
            // added. Example: 68 and 5 items give 340 on iOS and 345 on Android.
            this.listView.HeightRequest = (int)this.listView.RowHeight * this.list.Count() + (Device.RuntimePlatform == Device.Android ? this.list.Count() : 0);

            // The cell constructor reads the static Element, so it must be set before the template
            // creates any cell.
            ValidationProgressBarListCell.Element = this.contentElement;
            this.listView.ItemTemplate = new DataTemplate(typeof(ValidationProgressBarListCell));

            // item tap
            this.listView.ItemTapped += this.ListViewItemTapped;
            // Selection is cleared at once, so no row stays highlighted and the same row can be
            // tapped again.
            this.listView.ItemSelected += this.ListViewItemSelected;

            this.listView.ItemsSource = this.list;
            this.generalGridLayout.Children.Add(this.listView, 0, 1, 1, 2);
        }

        private async void ListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
            // Taps that the double-tap checker rejects are ignored, so quick repeated taps cannot
            // push the detail page twice.
            if (MobileApp.Ui.Helper.DoubleTapChecker.CheckDoubleTap() == false) { return; }

            var item = args.Item as ValidationProgressBarCellElement;

            if (item != null)
            {
                // Both flags are reset before the mode sets one of them. In rejected-days mode
                // both stay false, and the manager's employee and project are left unchanged.
                ObvaDexManager.Instance().SelectedDayIndex = item.Day;
                ObvaDexManager.Instance().SelectedMonthIndex = item.Month;
                ObvaDexManager.Instance().SelectedYearIndex = item.Year;
                ObvaDexManager.Instance().ByDayValidationBySup = false;
                ObvaDexManager.Instance().ByDayValidationByPm = false;

                if (ViewSubKindInstance == ViewSubKind.SuperiorValidation)
                {
                    ObvaDexManager.Instance().SelectedEmployeeId = selectedEmployeeId;
                    ObvaDexManager.Instance().ByDayValidationBySup = true;
                }
                else if (ViewSubKindInstance == ViewSubKind.ProjectManagerValidation)
                {
                    ObvaDexManager.Instance().SelectedEmployeeId = selectedEmployeeId;
                    ObvaDexManager.Instance().SelectedProjectId = selectedProjectId;
                    ObvaDexManager.Instance().ByDayValidationByPm = true;
                }

                // The detail page reads the selected day, employee, project and flags from the
                // shared ObvaDexManager, so they must be stored before it is created.
                DataContentPageElement dataContentPageElement = MobileApp.Helpers.DataContentSearchHelper.GetDataContentPageElementFromTagName(MobileApp.Logic.LogicState.CurrentDataContent, "obvadex.day_detail", false).Element;

                // The detail page is created from the element tagged for the day detail and slides
                // in from the right.
                Xamarin.Forms.Page newPage = PageManager.CreatePageElement(null, PageType.Normal, dataContentPageElement, null, true, false, PageAnimationType.SlideFromRight);

                await MobileApp.Ui.Container.NavigationState.NavigationPage.Navigation.PushAsync(newPage);
            }
        }
        /// <summary>
        /// Sets the selection back to null each time one is made.
        /// </summary>
        private void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            this.listView.SelectedItem = null;
        }

        /// <summary>
        /// Confirm callback of the picker: the popup is closed on the main thread and a new request
        /// is queued. UpdateContent posts its own main-thread action, so the close and the request
        /// run in that order.
        /// </summary>
        private void EmployeeContextChanged()
        {
            Device.BeginInvokeOnMainThread(async () =>
                {
                    popupDisplayed = false;
                    // ferme la popup
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(MobileApp.Ui.Container.NavigationState.NavigationPage.Navigation);
                });

            UpdateContent();
        }

        /// <summary>
        /// Cancel callback: only closes the popup, without reloading.
        /// </summary>
        private void EmployeeContextCancelled()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                popupDisplayed = false;
                // ferme la popup
                await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(MobileApp.Ui.Container.NavigationState.NavigationPage.Navigation);
            });
        }

        /// <summary>
        /// The hook adds toolbar items only on iOS. When the page is not a NavigationPage, the cast
        /// yields null and AddToolbarItems falls back to the app's navigation page.
        /// </summary>
        protected override void AddNecessaryToolBarItemCustomHook(Xamarin.Forms.Page page, DataContentPageElement dataContentPageElement)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                AddToolbarItems(page as NavigationPage);
            }
        }

        private void AddToolbarItems(NavigationPage page = null)
        {
            if (page == null)
            {
                page = MobileApp.Ui.Container.NavigationState.NavigationPage;
            }
            if(page == null)
            {
                return;
            }

            // The item is offered only when the last response listed at least one employee for
            // context.
            if (employeesForContext != null && employeesForContext.Count > 0)
            {
                if(page != null)
                {
                    // The item is identified by the text "People". Its action reloads the picker
                    // source, then pushes a popup page that reuses the shared picker view.
                    var toolBarItem = new ToolbarItem("People", MobileApp.Ui.Platform.PlatformHelper.PictureName("people", "people", "people_wp", MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(contentElement.DesignStylePageSafe().Bar.BackgroundColor)),
                    async () =>
                    {
                        this.employeeContextObvaDex.DefineSource(employeesForContext);
                        var activityPopup = new Rg.Plugins.Popup.Pages.PopupPage
                        {
                            IsAnimationEnabled = false,
                            HasSystemPadding = true,
                            Content = this.contextPickerView
                        };

                        popupDisplayed = true;
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(MobileApp.Ui.Container.NavigationState.NavigationPage.Navigation, activityPopup, false);
                    }, ToolbarItemOrder.Primary, 0);

                    // for now, this is just available on iOS
                    if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
                    {
                        // On iOS the item goes onto the topmost page of the navigation stack;
                        // elsewhere onto the navigation page itself. Any existing "People" item is
                        // removed first, so repeated responses do not add duplicates.
                        var currentPage = page.Navigation?.NavigationStack?.LastOrDefault();
                        if (currentPage != null)
                        {
                            MobileApp.Ui.Container.MenuSelection.RemoveToolBarItem(currentPage, "People");
                            currentPage.ToolbarItems.Add(toolBarItem);
                        }
                    }
                    else
                    {
                        MobileApp.Ui.Container.MenuSelection.RemoveToolBarItem(page, "People");
                        page.ToolbarItems.Add(toolBarItem);
                    }
                }
            }
            else if(responseReceivedAfterCall == true)
            {
                // A rejected-days response without employees removes the item and resets the
                // context employee to -1, so the next request is sent without a context employee.
                MobileApp.Ui.Container.MenuSelection.RemoveToolBarItem(page, "People");
                EmployeeContextObvaDex.EmployeeContextCurrentEmployee = -1;
            }
        }

        /// <summary>Update content</summary>
        private void UpdateContent()
        {
            // Builds the request for the current mode and queues it through pageBase on the main
            // thread, because the waiting indicator is UI. The CallKind given here is what
            // CallResultOk matches when the answer comes back.
            if (ViewSubKindInstance == ViewSubKind.SuperiorValidation || ViewSubKindInstance == ViewSubKind.ProjectManagerValidation)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The validator is the signed-in account's email. The ids are the snapshots
                    // taken at construction, where -1 means none.
                    ValidationDaysEntriesRequest validationDaysEntriesRequest = new ValidationDaysEntriesRequest()
                    {
                        ValidatorUser = MobileApp.Helpers.Settings.Account.Email,
                        EmployeeId = selectedEmployeeId,
                        ProjectId = selectedProjectId
                    };

                    var callerWaiting = new CallerWaiting(CallKind.ObvaDexValidationDays, MobileApp.Ui.Helper.UiHelper.LanguageForApiCall, false, validationDaysEntriesRequest);
                    this.pageBase.ShowWaiting();
                    await this.pageBase.EnqueueCaller(callerWaiting);
                });
            }
            else if(ViewSubKindInstance == ViewSubKind.EmployeeRejectedDays)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    ValidationDaysEntriesForCheckRequest validationDaysEntriesForCheckRequest = new ValidationDaysEntriesForCheckRequest()
                    {
                        EmployeeUser = MobileApp.Helpers.Settings.Account.Email,
                        ContextEmployeeId = EmployeeContextObvaDex.EmployeeContextCurrentEmployee,
                    };

                    var callerWaiting = new CallerWaiting(CallKind.ObvaDexValidationDaysEntriesForCheckRequest, MobileApp.Ui.Helper.UiHelper.LanguageForApiCall, false, validationDaysEntriesForCheckRequest);
                    this.pageBase.ShowWaiting();
                    await this.pageBase.EnqueueCaller(callerWaiting);
                });
            }
        }

        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            // Forwards the outcome to pageBase; the null-conditional call tolerates a missing
            // pageBase.
            this.pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null) { throw new ArgumentNullException(nameof(callerWaiting)); }

            // Any invalid result, whatever the call kind, shows the generic network error alert on
            // the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await MobileApp.Ui.Container.NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
            });
        }

        /// <summary>
        /// Handles the two call kinds UpdateContent can queue. A result of the wrong type, or one
        /// carrying errors or warnings, leaves the list unchanged. The waiting indicator is hidden
        /// at the end for every kind.
        /// </summary>
        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null) { throw new ArgumentNullException(nameof(callerWaiting)); }

            if (callerWaiting.CallKind == CallKind.ObvaDexValidationDays)
            {
                ValidationDaysEntriesResponse validationDaysEntriesForSupResponse = result as ValidationDaysEntriesResponse;

                if (validationDaysEntriesForSupResponse != null)
                {

                    // Errors and warnings are shown to the user by the check itself, and the
                    // current list is kept.
                    if (CheckIfNoWarningAndError(validationDaysEntriesForSupResponse))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.Title = MobileApp.Ui.Helper.UiHelper.FormatBarTitle(validationDaysEntriesForSupResponse.Title, currentDesignStyleApp);
                            // A non-empty subtitle goes into the title label; an empty one
                            // collapses row 0 to zero height.
                            if (string.IsNullOrEmpty(validationDaysEntriesForSupResponse.Subtitle) == false)
                            {
                                this.titleLabel.Label.Text = validationDaysEntriesForSupResponse.Subtitle;
                            }
                            else
                            {
                                this.generalGridLayout.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Absolute);
                            }


                            if (this.list != null)
                            {
                                // The list is cleared in place and refilled with one element per
                                // returned day, copying day, state and the three time values.
                                this.list.Clear();

                                foreach (var day in validationDaysEntriesForSupResponse.Days)
                                {
                                    this.list.Add(new ValidationProgressBarCellElement()
                                    {
                                        Day = day.Day,
                                        Month = day.Month,
                                        Year = day.Year,
                                        Text = day.DayText,
                                        State = day.State,
                                        EffectiveTime = day.DayEffectiveTotalTime,
                                        EffectiveTimeText = day.DayEffectiveTotalTimeText,
                                        ExpectedTime = day.DayExpectedTotalTime,
                                        ExpectedTimeText = day.DayExpectedTotalTimeText,
                                        MaximalTime = day.DayMaximalTotalTime
                                    });
                                }

                                // The state colour and picture tables are static on the cell type
                                // and are indexed by State, so they must be set before the new
                                // list view creates cells.
                                ValidationProgressBarListCell.StatesBgColor = validationDaysEntriesForSupResponse.StatesBgColor;
                                ValidationProgressBarListCell.StatesPictures = validationDaysEntriesForSupResponse.StatesPictures;

                                this.CreateAndAddListView();
                                // Row 1 takes the list view's full computed height, for example
                                // 345 for 5 rows of 68 on Android.
                                this.generalGridLayout.RowDefinitions[1].Height = new GridLength(this.listView.HeightRequest, GridUnitType.Absolute);
                            }
                        });
                    }
                }
            }
            else if (callerWaiting.CallKind == CallKind.ObvaDexValidationDaysEntriesForCheckRequest)
            {
                ValidationDaysEntriesForCheckResponse  validationDaysEntriesForCheckResponse = result as ValidationDaysEntriesForCheckResponse ;

                if(validationDaysEntriesForCheckResponse != null)
                {
                    if (CheckIfNoWarningAndError(validationDaysEntriesForCheckResponse))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.Title = MobileApp.Ui.Helper.UiHelper.FormatBarTitle(validationDaysEntriesForCheckResponse.Title, currentDesignStyleApp);
                            if (string.IsNullOrEmpty(validationDaysEntriesForCheckResponse.Subtitle) == false)
                            {
                                this.titleLabel.Label.Text = validationDaysEntriesForCheckResponse.Subtitle;

                                // When a context employee is chosen and it is not the signed-in
                                // user (IsMe false), that person's initials are appended in
                                // brackets to the subtitle.
                                if (EmployeeContextObvaDex.EmployeeContextCurrentEmployee != -1)
                                {
                                    var userWhoHasNotSend = validationDaysEntriesForCheckResponse.EmployeesForContext.Where(e => e.Id == EmployeeContextObvaDex.EmployeeContextCurrentEmployee).FirstOrDefault();
                                    if (userWhoHasNotSend != null && userWhoHasNotSend.IsMe == false)
                                    {
                                        titleLabel.Label.Text = titleLabel.Label.Text  + " (" + ObvaDexManager.InitialsOfPerson(userWhoHasNotSend.Label) + ")";
                                    }
                                }

                            }
                            else
                            {
                                this.generalGridLayout.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Absolute);
                            }


                            if (this.list != null)
                            {
                                this.list.Clear();

                                foreach (var day in validationDaysEntriesForCheckResponse.Days)
                                {
                                    this.list.Add(new ValidationProgressBarCellElement()
                                    {
                                        Day = day.Day,
                                        Month = day.Month,
                                        Year = day.Year,
                                        Text = day.DayText,
                                        State = day.State,
                                        EffectiveTime = day.DayEffectiveTotalTime,
                                        EffectiveTimeText = day.DayEffectiveTotalTimeText,
                                        ExpectedTime = day.DayExpectedTotalTime,
                                        ExpectedTimeText = day.DayExpectedTotalTimeText,
                                        MaximalTime = day.DayMaximalTotalTime
                                    });
                                }

                                ValidationProgressBarListCell.StatesBgColor = validationDaysEntriesForCheckResponse.StatesBgColor;
                                ValidationProgressBarListCell.StatesPictures = validationDaysEntriesForCheckResponse.StatesPictures;

                                this.CreateAndAddListView();
                                this.generalGridLayout.RowDefinitions[1].Height = new GridLength(this.listView.HeightRequest, GridUnitType.Absolute);

                                // The flag and the employee list are stored before AddToolbarItems
                                // runs, because it reads both to add or remove the People item.
                                this.responseReceivedAfterCall = true;
                                this.employeesForContext = validationDaysEntriesForCheckResponse.EmployeesForContext;
                                this.AddToolbarItems();
                            }
                        });
                    }
                }
            }

            // Runs on the calling thread, so the indicator can be hidden before the posted UI
            // update has run.
            this.pageBase?.HideWaiting();
        }

        /// <summary>
        /// Joins every error message, then every warning message, each followed by a newline; for
        /// example one error "A" and one warning "B" give "A\nB\n". Any non-empty result is shown
        /// in an alert and false is returned. A message that is itself empty still adds a newline
        /// and so still counts.
        /// </summary>
        public bool CheckIfNoWarningAndError(ResponseBase responseBase)
        {
            string errorsOrWarnings = string.Empty;
            foreach (var item in responseBase.Errors)
            {
                errorsOrWarnings = errorsOrWarnings + item.Message + "\n";
            }

            foreach (var item2 in responseBase.Warnings)
            {
                errorsOrWarnings = errorsOrWarnings + item2.Message + "\n";
            }

            if (errorsOrWarnings != String.Empty)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await MobileApp.Ui.Container.NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, errorsOrWarnings, GlobalResources.Ok);
                });

                return false;
            }
            return true;
        }

        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            return new Uri(@"http://www.vendor.example/");
        }

        /// <summary>
        /// One day row. State indexes the cell's static colour and picture tables, and the three
        /// TimeSpans drive the progress bar.
        /// </summary>
        public class ValidationProgressBarCellElement
        {
            public int Day { get; set; }
            public int Month { get; set; }
            public int Year { get; set; }
            public int State { get; set; }
            public string Text { get; set; }
            public TimeSpan EffectiveTime { get; set; }
            public string EffectiveTimeText { get; set; }
            public TimeSpan ExpectedTime { get; set; }
            public string ExpectedTimeText { get; set; }
            public TimeSpan MaximalTime { get; set; }
        }
        /// <summary>
        /// List cell that draws one day row. Its static properties are shared by every cell and are
        /// set by the page before each list view is built.
        /// </summary>
        public class ValidationProgressBarListCell : ViewCell
        {
            // BO
            /// <summary> The title label. </summary>
            private MobileApp.Ui.DefaultView.LabelExtendedViewDefault title;
            private MobileApp.Ui.DefaultView.LabelExtendedViewDefault subTitle;
            private Image statePictogram;
            private VisualElement mainContainer;

            /// <summary>The main Grid</summary>
            private Grid cellGrid;
            private Grid progressBarGrid;

            /// <summary> The design style. </summary>
            private MobileApp.Common.ApiContainer.DesignStylePage currentDesign;
            /// <summary>
            /// Page element whose list style every cell uses; assigned in CreateAndAddListView.
            /// </summary>
            internal static DataContentPageElement Element { get; set; }
            /// <summary>
            /// Hex background colours indexed by a day's State.
            /// </summary>
            internal static IList<string> StatesBgColor { get; set; }
            /// <summary>
            /// Picture indices, indexed by a day's State, turned into images through
            /// ObvaDexManager.
            /// </summary>
            internal static IList<int> StatesPictures { get; set; }
            // CONSTRUCTORS -------------------------------------------------------------
            /// <summary>Constructor. </summary>
            public ValidationProgressBarListCell()
            {
                // The design is read from the static Element when the cell is created, so Element
                // must be set first.
                this.currentDesign = Element.DesignStylePageSafe();
                this.View = this.BuildCellView();
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();

                // The direct cast assumes the list is only ever bound to
                // ValidationProgressBarCellElement items; any other binding context throws here, and
                // a null context leaves the cell as it is.
                ValidationProgressBarCellElement validationProgressBarCellElement = (ValidationProgressBarCellElement)this.BindingContext;
                if (validationProgressBarCellElement == null)
                {
                    return;
                }

                // The title shows the day text and the subtitle the effective-time text.
                this.title.Label.Text = validationProgressBarCellElement.Text;
                this.subTitle.Label.Text = validationProgressBarCellElement.EffectiveTimeText;
                // The picture and the colour are applied only when State is below the table's
                // count. Example: a table of 3 entries and State 3 leaves the cell's current
                // picture or colour as it is.
                if (ValidationProgressBarListCell.StatesPictures != null && ValidationProgressBarListCell.StatesPictures.Count > validationProgressBarCellElement.State)
                {
                    statePictogram.Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(ValidationProgressBarListCell.StatesPictures[validationProgressBarCellElement.State]);
                }

                if (ValidationProgressBarListCell.StatesBgColor != null && ValidationProgressBarListCell.StatesBgColor.Count > validationProgressBarCellElement.State)
                {
                    this.mainContainer.BackgroundColor = MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(ValidationProgressBarListCell.StatesBgColor[validationProgressBarCellElement.State]);
                }

                // The bar width is the expected-to-maximal time ratio and the fill is the
                // effective-to-expected ratio. Example: expected 480 min, maximal 600 and
                // effective 360 give a width of 0.8 × ProgressBarWidth and a fill of 0.75. A zero
                // maximal gives full width; a zero expected divides by 1, so the fill equals the
                // effective minutes.
                double expectedWidth = validationProgressBarCellElement.MaximalTime.TotalMinutes != 0 ? validationProgressBarCellElement.ExpectedTime.TotalMinutes / validationProgressBarCellElement.MaximalTime.TotalMinutes : 1;
                double width = ObvaDexManager.ProgressBarWidth * expectedWidth;
                double percentValue = validationProgressBarCellElement.EffectiveTime.TotalMinutes / (validationProgressBarCellElement.ExpectedTime.TotalMinutes != 0 ? validationProgressBarCellElement.ExpectedTime.TotalMinutes : 1);
                ReusableViewsObvaDex.UpdateProgressBarGrid(this.progressBarGrid, width, percentValue);
            }
            // BUILD --------------------------------------------------------------------

            /// <summary>Build the cell content view</summary>
            /// <returns></returns>
            private View BuildCellView()
            {
                // Fixed widths for the pictogram, effective-time and accessory columns; the title
                // column takes the rest.
                int statePictWidth = ObvaDexManager.StatusPictogramWidth;
                int deltaWidth = 35;
                int effectiveWidth = 75;
                // DESIGN
                double paddingBetweenTwoItems = this.currentDesign.List.ItemHasBorder ? 2 : 0;
                // Row height plus the rounded top and bottom item padding, the same sum the page
                // uses for RowHeight. The accessory view and its image use it as their height.
                double heightRequestOfView = this.currentDesign.List.RowHeightPlatform;
                // Add the item padding
                heightRequestOfView += (int)Math.Round(this.currentDesign.List.ItemPaddingPlatform.Top + this.currentDesign.List.ItemPaddingPlatform.Bottom);

                Thickness paddingPlatform = this.currentDesign.PaddingPlatform;
                Thickness containerMargin = new Thickness(paddingPlatform.Left + 5, paddingPlatform.Top + 5, paddingPlatform.Right + 5, paddingPlatform.Bottom + 5);

                RelativeLayout mainLayout = new RelativeLayout()
                {
                    IsClippedToBounds = true,
                    BackgroundColor = MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(this.currentDesign.List.BackgroundColor),
                };

                MobileApp.Ui.DefaultView.StackLayoutDefault container = new MobileApp.Ui.DefaultView.StackLayoutDefault()
                {
                    Orientation = StackOrientation.Horizontal,

                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // Four columns: pictogram, title (star), effective time (75), accessory (35). The
                // three auto rows hold title, time text and progress bar.
                this.cellGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = containerMargin,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    BackgroundColor = Color.Transparent,
                    IsClippedToBounds = true,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(statePictWidth, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(effectiveWidth, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(deltaWidth, GridUnitType.Absolute) }
                    },
                    RowDefinitions = {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }, new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }, new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                    }
                };

                // Square image sized to the pictogram column. Picture index 3 is shown until a
                // binding supplies a state picture.
                this.statePictogram = new Xamarin.Forms.Image()
                {
                    HeightRequest = statePictWidth,
                    WidthRequest = statePictWidth,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(3)
                };

                this.title = new MobileApp.Ui.DefaultView.LabelExtendedViewDefault(this.currentDesign.List.ItemTitleLineCount, this.currentDesign)
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(this.currentDesign.List.ItemBackgroundColor),
                    IsClippedToBounds = true,
                    Padding = new Thickness(5, 0, 0, 0),
                    Label =
                    {
                        FontSize = SpecificUiConstants.ListItemTitleTextSize,
                        TextColor = MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(this.currentDesign.List.ItemTitleTextColor),
                        HorizontalTextAlignment = TextAlignment.Start
                    }
                };
                this.title.Label.VerticalOptions = LayoutOptions.CenterAndExpand;
                MobileApp.Ui.Helper.UiHelper.ApplyFontFamily(this.title.Label, currentDesign.List.ItemTitleFont);


                this.subTitle = new MobileApp.Ui.DefaultView.LabelExtendedViewDefault(this.currentDesign.List.ItemTitleLineCount, this.currentDesign)
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(this.currentDesign.List.ItemBackgroundColor),
                    IsClippedToBounds = true,
                    Padding = 0,
                    Label =
                    {
                        FontSize = MobileApp.Common.ApiContainer.DesignStyleHelper.TextSizePlatform("Large", typeof(Label)),
                        FontAttributes = FontAttributes.Bold,
                        TextColor = MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(this.currentDesign.List.ItemTitleTextColor),
                        HorizontalTextAlignment = TextAlignment.Start
                    }
                };
                this.subTitle.Label.VerticalOptions = LayoutOptions.CenterAndExpand;
                MobileApp.Ui.Helper.UiHelper.ApplyFontFamily(this.subTitle.Label, currentDesign.List.ItemSubtitleFont);

                // Progress bar sized from the manager's constants; OnBindingContextChanged later
                // resizes and fills it for each day.
                this.progressBarGrid = ReusableViewsObvaDex.CreateProgressbarGrid(ObvaDexManager.ProgressBarHeight, ObvaDexManager.ProgressBarWidth);
                this.progressBarGrid.Margin = containerMargin;

                // Disclosure accessory sized to the full row height and the accessory column
                // width.
                ContentView accessory = new ContentView()
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.Transparent,
                    HeightRequest = heightRequestOfView,
                    WidthRequest = deltaWidth,
                    Padding = new Thickness(5, 0, 5, 0)
                };
                accessory.Content = new MobileApp.Ui.DefaultView.ImageDefault()
                {
                    Source = MobileApp.Ui.Platform.PlatformHelper.Picture("accessory_view_disclosure"),
                    HorizontalOptions = LayoutOptions.Start,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = heightRequestOfView,
                    WidthRequest = deltaWidth
                };


                // Placement as (left, right, top, bottom): the title spans columns 1 to 3 in row
                // 0, and the time text sits in column 2, row 1. The accessory spans all rows of
                // column 3 when shown, and the progress bar spans columns 0 to 2 in row 2.
                this.cellGrid.Children.Add(this.statePictogram, 0, 1, 0, 1);
                this.cellGrid.Children.Add(this.title, 1, 4, 0, 1);
                this.cellGrid.Children.Add(this.subTitle, 2, 3, 1, 2);
                if (currentDesign.List.IsAccessoryHidden == false)
                {
                    this.cellGrid.Children.Add(accessory, 3, 4, 0, 3);
                }
                this.cellGrid.Children.Add(this.progressBarGrid, 0, 3, 2, 3);

                container.Children.Add(this.cellGrid);

                ContentView cellMainView = new ContentView
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(this.currentDesign.List.BackgroundColor),
                    Padding = this.currentDesign.List.ItemPaddingPlatform,
                };
                // The container is pinned to the relative layout's origin and sized to the
                // parent's full width and height.
                mainLayout.Children.Add(container, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((p) =>
                {
                    return p.Width;
                }),
                Constraint.RelativeToParent((p) =>
                {
                    return p.Height;
                }));

                // With borders on, the relative layout is wrapped in a view coloured with the
                // border colour, whose padding exposes that colour around it.
                if (this.currentDesign.List.ItemHasBorder)
                {
                    ContentView borderView = new ContentView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = MobileApp.Common.ApiContainer.DesignStyleHelper.ConvertFromHex(this.currentDesign.List.ItemBorderColor),
                        Padding = paddingBetweenTwoItems
                    };
                    borderView.Content = mainLayout;
                    cellMainView.Content = borderView;
                }
                else
                {
                    cellMainView.Content = mainLayout;
                }

                // The relative layout is kept as mainContainer, so a state colour from binding
                // replaces its background while the outer view keeps the list background and item
                // padding.
                this.mainContainer = mainLayout;
                return cellMainView;
            }
        }
    }
}
