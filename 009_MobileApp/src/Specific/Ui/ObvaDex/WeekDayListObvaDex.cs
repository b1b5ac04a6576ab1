/*
 * Shows either a list of weeks for a selected month or a list of days for a selected week. Each
 * row is a progress bar, and a summary progress bar and an optional subtitle sit above the list.
 * The mode and period come from the selection indexes in ObvaDexManager, read once in the
 * constructor: a week index of -1 gives the week list. After a short delay, UpdateContent enqueues
 * the month or week API call through pageBase. CallResultOk then rebuilds the rows, the list view,
 * the summary bar and the "People" toolbar item. Tapping a row writes the choice back to
 * ObvaDexManager and pushes the next page. Picking an employee in the popup repeats the call for
 * that employee.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;
using WelvaVan.DataObjects.Enums;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Specific.Ui.ObvaDex.Cell;
using MobileApp.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using MobileApp.Ui.ViewElement;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace MobileApp.Specific.Ui.ObvaDex
{
    /// <summary>
    /// Implements IApiCallerDone so pageBase can report call outcomes to CallResultOk,
    /// CallInvalidResult and TaskDone.
    /// </summary>
    public class WeekDayListObvaDex : ContentPageExtended, IApiCallerDone
    {
        /// <summary>
        /// Added to each row height on top of the style's row height and vertical padding.
        /// </summary>
        public const int RowHeightExtraHeight = 5;
        private bool firstAppearing = true;
        /// <summary>
        /// True for the month view of weeks and false for the week view of days. It is decided once
        /// in the constructor from the selected week index.
        /// </summary>
        private bool isWeekList = true;

        private PageBase pageBase;
        private readonly DataContentPageElement contentElement;
        
        /// <summary>
        /// These two fields are static, so every instance shares them and each new page overwrites
        /// them in its constructor. The list style comes from this page's element and the app style
        /// from the current data content's default page style.
        /// </summary>
        private static DesignStylePage currentDesignStyleList;
        private static DesignStylePage currentDesignStyleApp;
        
        private ListViewDefault listView;
        private List<ProgressBarCellElement> list;
        /// <summary>
        /// Copied from ObvaDexManager at construction. Later taps change the manager, not these
        /// fields, so this page keeps requesting the same period.
        /// </summary>
        private int selectedDay, selectedWeek, selectedMonth, selectedYear;
        private Grid generalGridLayout;
        private LabelExtendedViewDefault titleLabel;
        private Grid summaryProgressBarGrid;
        
        private EmployeeContextObvaDex employeeContextObvaDex;
        private View contextPickerView;
        /// <summary>
        /// Set when the employee picker popup is pushed and cleared whenever it is popped.
        /// OnBackButtonPressed uses it to close the popup instead of leaving the page.
        /// </summary>
        private bool popupDisplayed = false;
        /// <summary>
        /// Becomes true after the first successful response. Only then may AddToolbarItems remove
        /// the "People" item and reset the context employee, so the item is not dropped before any
        /// data has arrived.
        /// </summary>
        private bool responseReceivedAfterCall = false;
        /// <summary>
        /// The employees returned by the last response. A non-empty list makes the "People" toolbar
        /// item appear.
        /// </summary>
        private List<EmployeeContainer> employeesForContext;
        /// <summary>
        /// The response title, kept so AddToolbarItems can rebuild the bar title with the chosen
        /// employee's initials.
        /// </summary>
        private string employeesForContextPageTitle;

        /// <summary>
        /// Throws ArgumentNullException for a null element, but only after the base constructor
        /// call has already used contentElement.
        /// </summary>
        public WeekDayListObvaDex(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            if (contentElement == null)
            {
                throw new ArgumentNullException(nameof(contentElement));
            }

            // Snapshot of the shared selection. A week page pushed from here reads the week index
            // that the tap handler stored just before the push.
            selectedDay = ObvaDexManager.Instance().SelectedDayIndex;
            selectedWeek = ObvaDexManager.Instance().SelectedWeekIndex;
            selectedMonth = ObvaDexManager.Instance().SelectedMonthIndex;
            selectedYear = ObvaDexManager.Instance().SelectedYearIndex;
            
            this.contentElement = contentElement;
            IsModal = isModal;

            UiHelper.RefreshNavigationAndStatusBar(contentElement);

            // PageBase owns the waiting indicator and the API caller queue used by UpdateContent
            // and CallResultOk.
            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());
            
            currentDesignStyleList = contentElement.DesignStylePageSafe();
            currentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

            // The two callbacks fire when the user picks an employee or cancels the picker. Both
            // close the popup, and only a pick reloads the data.
            employeeContextObvaDex = new EmployeeContextObvaDex(currentDesignStyleApp, EmployeeContextChanged, EmployeeContextCancelled);
            
            BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Background.BackgroundColor);
            Title = UiHelper.FormatBarTitle(string.Empty, currentDesignStyleApp);

            // BuildLayout must run after employeeContextObvaDex exists, because it asks that
            // object for the picker view.
            Content = pageBase.PreparePanel(BuildLayout(), false);
            
            list = new List<ProgressBarCellElement>();

            // A selected week means the user arrived from a week row, so this page lists the days
            // of that week.
            if (selectedWeek != -1)
            {
                isWeekList = false;
            }

            // The first load waits the UI animation delay, then runs UpdateContent on the main
            // thread. The API call therefore starts after the page transition.
            Task.Delay(UiConstants.DelayForUiAnimationApiCall).ContinueWith(task => Device.BeginInvokeOnMainThread(UpdateContent));

            pageBase.OnAppearing();
        }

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

        /// <summary>
        /// Returning from a pushed week or day page reloads the current period, so changes made
        /// there show up in the progress bars.
        /// </summary>
        public override void PageActivatedAfterChildPop()
        {
            base.PageActivatedAfterChildPop();

            UpdateContent();
        }

        /// <summary>
        /// Releases the picker view through the context helper and drops the reference when the
        /// page is destroyed.
        /// </summary>
        protected override void PageDestroyedHook()
        {
            base.PageDestroyedHook();
            
            if (employeeContextObvaDex != null)
            {
                employeeContextObvaDex.CleanUp(contextPickerView);
                employeeContextObvaDex = null;
            }
        }

        /// <summary>
        /// Returning true consumes the back press. While the picker popup is open, back closes only
        /// the popup and the page stays.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (popupDisplayed)
            {
                Device.BeginInvokeOnMainThread(
                    async () =>
                    {
                        popupDisplayed = false;
                        await NavigationState.NavigationPage.Navigation.PopPopupAsync();
                    }
                );

                return true;
            }

            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Builds a three-row grid inside a scroll view: subtitle, summary bar, and a row for the
        /// list view that starts at zero height.
        /// </summary>
        private View BuildLayout()
        {
            Thickness paddingPlatform = currentDesignStyleApp.PaddingPlatform;
            // The title label gets the platform padding plus 5 on the sides and 10 above and
            // below. For example, a platform padding of 0 gives (5, 10, 5, 10).
            Thickness paddingTitleLabel = new Thickness(paddingPlatform.Left + 5, paddingPlatform.Top + 10, paddingPlatform.Right + 5, paddingPlatform.Bottom + 10);

            // Row 2 is absolute with height 0 until a response arrives and CallResultOk sets it to
            // the list view's requested height. The outer ScrollView then scrolls the whole page
            // rather than the list.
            generalGridLayout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = paddingPlatform,
                BackgroundColor = Color.Transparent,
                ColumnSpacing = 0,
                RowSpacing = 0,
                IsClippedToBounds = true,
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition {Height = new GridLength(0, GridUnitType.Absolute)}
                }
            };
            
            titleLabel = new LabelExtendedViewDefault(currentDesignStyleApp.List.ItemTitleLineCount, currentDesignStyleApp)
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                Padding = paddingTitleLabel,
                IsClippedToBounds = true,

                Label =
                {
                    Text = string.Empty,
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Text.TextColor),
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                    FontAttributes = FontAttributes.Italic,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }
            };

            // The summary grid is created empty here and filled by
            // UpdateSummaryProgressBarGridWithExpenseAndTravel after each response.
            summaryProgressBarGrid = ReusableViewsObvaDex.CreateSummaryProgressBarGridWithExpenseAndTravel(ObvaDexManager.SummaryProgressBarHeight, ObvaDexManager.ProgressBarWidth, currentDesignStyleApp);

            generalGridLayout.Children.Add(titleLabel, 0, 1, 0, 1);
            generalGridLayout.Children.Add(summaryProgressBarGrid, 0, 1, 1, 2);
            
            // The picker view is built once and reused as the content of each popup that the
            // toolbar item pushes.
            contextPickerView = employeeContextObvaDex.ContextPickerView();

            return new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Content = generalGridLayout,
            };
        }

        /// <summary>
        /// Replaces the list view with a new one bound to the current list. It relies on the list
        /// view being the grid's third child, after the title and summary.
        /// </summary>
        private void CreateAndAddListView()
        {
            // Index 2 is the earlier list view, because the title and summary were added first in
            // BuildLayout. Removing it keeps only one list in row 2.
            if (listView != null)
            {
                listView = null;
                generalGridLayout.Children.RemoveAt(2);
            }

            // The row height is the style row height plus its top and bottom item padding,
            // rounded, plus RowHeightExtraHeight. For example, 40 + 4 + 4 = 48, and 48 + 5 = 53.
            listView = new ListViewDefault(currentDesignStyleList)
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowHeight = (int) Math.Round(currentDesignStyleList.List.RowHeightPlatform + currentDesignStyleList.List.ItemPaddingPlatform.Top + currentDesignStyleList.List.ItemPaddingPlatform.Bottom) + RowHeightExtraHeight,
            };
            // The list is made tall enough for every row so the outer ScrollView does the
            // scrolling. With 53-pixel rows and 7 items, this gives 371 on other platforms and 378
            // on Android, one extra pixel per row.
            listView.HeightRequest = listView.RowHeight * list.Count() + (Device.RuntimePlatform != "Android" ? 0 : list.Count()); // Each row separator seems to take around 1 pixel on android

            // ElementDesign is static and is read by the cells the template creates. It must be
            // set before ItemsSource is assigned so rows use the week list or day list style.
            if (isWeekList)
            {
                ProgressBarListCell.ElementDesign = DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.week_list").Element.DesignStylePageSafe();
            }
            else
            {
                ProgressBarListCell.ElementDesign = DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.day_list").Element.DesignStylePageSafe();
            }

            listView.ItemTemplate = new DataTemplate(typeof(ProgressBarListCell));
            listView.ItemTapped += ListViewItemTapped;
            listView.ItemSelected += ListViewItemSelected;
            listView.ItemsSource = list;

            generalGridLayout.Children.Add(listView, 0, 1, 2, 3);
        }

        /// <summary>
        /// async void because it is an event handler. A tap in the week list opens the day list,
        /// and a tap in the day list opens the day detail.
        /// </summary>
        private async void ListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
            // A false result ignores the tap, so a quick second tap cannot push the next page
            // twice.
            if (!DoubleTapChecker.CheckDoubleTap())
            {
                return;
            }

            if (args.Item is ProgressBarCellElement progressBarCellElement)
            {
                // The new day list page reads SelectedWeekIndex in its constructor. Because that
                // index is set here, the new page is not -1 and shows days rather than weeks.
                if (isWeekList)
                {
                    ObvaDexManager.Instance().SelectedWeekIndex = progressBarCellElement.Id;
                    ObvaDexManager.Instance().SelectedMonthIndex = progressBarCellElement.MonthId;
                    ObvaDexManager.Instance().SelectedYearIndex = progressBarCellElement.YearId;

                    // Pushed as a modal page built from the "obvadex.day_list" element of the
                    // current data content.
                    var pushPage = PageManager.CreatePageElement(null, PageType.Normal, DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.day_list").Element, null, isModal: true, pageAnimation: PageAnimationType.SlideFromRight);
                    await NavigationState.NavigationPage.Navigation.PushAsync(pushPage);
                }
                else
                {
                    // The row's Id is a day index here, while in week mode the same Id property
                    // holds a week index.
                    ObvaDexManager.Instance().SelectedDayIndex = progressBarCellElement.Id;
                    ObvaDexManager.Instance().SelectedMonthIndex = progressBarCellElement.MonthId;
                    ObvaDexManager.Instance().SelectedYearIndex = progressBarCellElement.YearId;
                    // Both validation flags in the shared manager are cleared before the day
                    // detail page opens.
                    ObvaDexManager.Instance().ByDayValidationBySup = false;
                    ObvaDexManager.Instance().ByDayValidationByPm = false;

                    var pushPage = PageManager.CreatePageElement(null, PageType.Normal, DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.day_detail").Element, null, isModal: true, pageAnimation: PageAnimationType.SlideFromRight);
                    await NavigationState.NavigationPage.Navigation.PushAsync(pushPage);
                }
            }
        }

        /// <summary>
        /// Clearing the selection right away leaves no row highlighted, so the same row can be
        /// tapped again.
        /// </summary>
        private void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            listView.SelectedItem = null;
        }
        
        /// <summary>
        /// Called by the picker when the user chooses an employee. The popup close is queued on the
        /// main thread, while UpdateContent runs at once and reads the new
        /// EmployeeContextCurrentEmployee for its request.
        /// </summary>
        private void EmployeeContextChanged()
        {
            Device.BeginInvokeOnMainThread(
                async () =>
                {
                    popupDisplayed = false;
                    await NavigationState.NavigationPage.Navigation.PopPopupAsync();
                }
            );
            UpdateContent();
        }

        /// <summary>
        /// Called when the picker is dismissed without a choice. It only closes the popup, and the
        /// data stays as loaded.
        /// </summary>
        private void EmployeeContextCancelled()
        {
            Device.BeginInvokeOnMainThread(
                async () =>
                {
                    popupDisplayed = false;
                    await NavigationState.NavigationPage.Navigation.PopPopupAsync();
                }
            );
        }

        /// <summary>
        /// On iOS the toolbar is rebuilt through this hook as well as after each response. On other
        /// platforms the item is added only from CallResultOk.
        /// </summary>
        protected override void AddNecessaryToolBarItemCustomHook(Page page, DataContentPageElement dataContentPageElement)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                AddToolbarItems(page as NavigationPage);
            }
        }

        /// <summary>
        /// Adds or removes the "People" item and appends the chosen employee's initials to the
        /// title. With no page given it falls back to the navigation page and does nothing if that
        /// is null too.
        /// </summary>
        private void AddToolbarItems(NavigationPage page = null)
        {
            if (page == null)
            {
                page = NavigationState.NavigationPage;
            }

            if (page == null)
            {
                return;
            }

            // The item appears when the response lists at least one employee, which is Count > 0
            // as computed here.
            var hasMoreThanOneEmployee = false;

            if (employeesForContext != null)
            {
                hasMoreThanOneEmployee = employeesForContext.Count > 0;
            }

            if (hasMoreThanOneEmployee)
            {
                if (page != null)
                {
                    var toolbarItem = new ToolbarItem("People", PlatformHelper.PictureName("people", "people", "people_wp", DesignStyleHelper.ConvertFromHex(contentElement.DesignStylePageSafe().Bar.BackgroundColor)), 
                        async () =>
                        {
                            // Each tap loads the latest employee list into the picker before
                            // showing it in a popup without animation.
                            employeeContextObvaDex.DefineSource(employeesForContext);

                            PopupPage pop = new PopupPage
                            {
                                IsAnimationEnabled = false,
                                HasSystemPadding = true,
                                Content = contextPickerView
                            };

                            popupDisplayed = true;

                            await NavigationState.NavigationPage.Navigation.PushPopupAsync(pop, false);
                        }, ToolbarItemOrder.Primary);

                    // On iOS the item goes onto the top page of the navigation stack, while
                    // elsewhere it goes onto the NavigationPage. Any earlier "People" item is
                    // removed first so repeated responses do not stack duplicates.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        var pageToModify = page.Navigation?.NavigationStack?.LastOrDefault();

                        if (pageToModify != null)
                        {
                            MenuSelection.RemoveToolBarItem(pageToModify, "People");
                            pageToModify.ToolbarItems.Add(toolbarItem);
                        }

                    }
                    else
                    {
                        MenuSelection.RemoveToolBarItem(page, "People");
                        page.ToolbarItems.Add(toolbarItem);
                    }
                }
            }
            else if (responseReceivedAfterCall)
            {
                // With no employees after a response, the item is removed and the shared context
                // employee returns to -1, so later requests go out without a context employee.
                MenuSelection.RemoveToolBarItem(page, "People");
                EmployeeContextObvaDex.EmployeeContextCurrentEmployee = -1;
            }

            // When an employee is chosen and isn't the user, the title becomes the response title
            // followed by that employee's initials in parentheses. If the chosen employee is the
            // user, the title set from the response stays unchanged.
            if (EmployeeContextObvaDex.EmployeeContextCurrentEmployee != -1 && !string.IsNullOrEmpty(employeesForContextPageTitle))
            {
                var currentEmployee = employeesForContext.Where(e => e.Id == EmployeeContextObvaDex.EmployeeContextCurrentEmployee).FirstOrDefault();

                if (currentEmployee != null && !currentEmployee.IsMe)
                {
                    Title = UiHelper.FormatBarTitle(employeesForContextPageTitle + " (" + ObvaDexManager.InitialsOfPerson(currentEmployee.Label) + ")", currentDesignStyleApp);
                }
            }
        }

        /// <summary>
        /// Queues one API call on the main thread. Week mode asks for the month's weeks and day
        /// mode asks for the week's days, both for the shared context employee.
        /// </summary>
        private void UpdateContent()
        {
            if (isWeekList)
            {
                Device.BeginInvokeOnMainThread(
                    async () =>
                    {
                        // The month request carries the account email, the year and month captured
                        // at construction, and the context employee id, where -1 means none
                        // chosen.
                        var request = new WorkTimeListByMonthRequest
                        {
                            EmployeeUser = Settings.Account.Email,
                            Year = selectedYear,
                            Month = selectedMonth,
                            ContextEmployeeId = EmployeeContextObvaDex.EmployeeContextCurrentEmployee
                        };

                        var arrayParams = new object[]
                        {
                            request
                        };

                        // The CallKind chosen here is the key that CallResultOk uses to pick the
                        // month or week branch.
                        var task = new CallerWaiting(CallKind.ObvaDexWorkTimeListByMonth, UiHelper.LanguageForApiCall, false, arrayParams);

                        // The waiting indicator shown here is hidden at the end of CallResultOk.
                        pageBase.ShowWaiting();

                        await pageBase.EnqueueCaller(task);
                    }
                );
            }
            else
            {
                Device.BeginInvokeOnMainThread(
                    async () =>
                    {
                        var request = new WorkTimeListByWeekRequest
                        {
                            EmployeeUser = Settings.Account.Email,
                            Year = selectedYear,
                            Month = selectedMonth,
                            Week = selectedWeek,
                            ContextEmployeeId = EmployeeContextObvaDex.EmployeeContextCurrentEmployee
                        };

                        var arrayParams = new object[]
                        {
                            request
                        };

                        var task = new CallerWaiting(CallKind.ObvaDexWorkTimeListByWeek, UiHelper.LanguageForApiCall, false, arrayParams);

                        pageBase.ShowWaiting();

                        await pageBase.EnqueueCaller(task);
                    }
                );
            }
        }

        /// <summary>
        /// Forwards completion reports for queued calls to pageBase.
        /// </summary>
        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        /// <summary>
        /// Any invalid result shows a generic network error alert on the main thread.
        /// </summary>
        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException(nameof(callerWaiting));
            }

            Device.BeginInvokeOnMainThread(async () => await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok));
        }

        /// <summary>
        /// Handles a successful call. Responses with errors or warnings, or of an unexpected type,
        /// change nothing but still hide the waiting indicator.
        /// </summary>
        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException(nameof(callerWaiting));
            }

            // Both branches do the same work on month and week fields of their response types. A
            // change to one usually needs the same change in the other.
            if (callerWaiting.CallKind == CallKind.ObvaDexWorkTimeListByMonth)
            {
                if (result is WorkTimeListByMonthResponse workTimeListByMonthResponse)
                {
                    if (CheckIfNoWarningAndError(workTimeListByMonthResponse))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                            {
                                Title = UiHelper.FormatBarTitle(workTimeListByMonthResponse.Title, currentDesignStyleApp);
        
                                // With no subtitle, row 0 is collapsed to height 0 so the empty
                                // label takes no space.
                                if (!string.IsNullOrEmpty(workTimeListByMonthResponse.Subtitle))
                                {
                                    titleLabel.Label.Text = workTimeListByMonthResponse.Subtitle;
                                }
                                else
                                {
                                    generalGridLayout.RowDefinitions[0].Height = 0;
                                }
                                
                                // Rows are rebuilt from the response each time, with state colours
                                // and pictures passed in so each cell can style itself.
                                if (list != null)
                                {
                                    list.Clear();
        
                                    foreach (var c in workTimeListByMonthResponse.WorkTimeItems)
                                    {
                                        list.Add(new ProgressBarCellElement().FillFromContainer(c, workTimeListByMonthResponse.StatesBgColor, workTimeListByMonthResponse.StatesPictures));
                                    }
        
                                    // A new list view is made rather than refreshing the old one.
                                    // The ItemsSource is a plain List that does not report
                                    // changes.
                                    CreateAndAddListView();
                                    // Row 2 is absolute, so it must be set to the list's requested
                                    // height or the list would stay hidden.
                                    generalGridLayout.RowDefinitions[2].Height = listView.HeightRequest;
                                }
        
                                // The summary bar width scales with expected time over maximal
                                // time. For example, 2400 expected and 3000 maximal minutes give
                                // 0.8 of ProgressBarWidth. A zero maximal gives the full width.
                                double scaledWidth = workTimeListByMonthResponse.MonthMaximalTotalTime.TotalMinutes != 0 ? workTimeListByMonthResponse.MonthExpectedTotalTime.TotalMinutes / workTimeListByMonthResponse.MonthMaximalTotalTime.TotalMinutes : 1.0;
                                double width = ObvaDexManager.ProgressBarWidth * scaledWidth;
        
                                // Progress is effective time over expected time. For example, 1800
                                // over 2400 minutes gives 0.75, and a value above 1 means more
                                // time than expected. A zero expected time divides by 1, so the
                                // raw effective minutes pass through.
                                double valueForProgression = workTimeListByMonthResponse.MonthEffectiveTotalTime.TotalMinutes / (workTimeListByMonthResponse.MonthExpectedTotalTime.TotalMinutes != 0 ? workTimeListByMonthResponse.MonthExpectedTotalTime.TotalMinutes : 1.0);
        
                                // The hide flags turn the expected and additional texts into empty
                                // strings. The expense part is shown only when the total expense
                                // is not zero.
                                ReusableViewsObvaDex.UpdateSummaryProgressBarGridWithExpenseAndTravel(
                                    summaryProgressBarGrid,
                                    width,
                                    valueForProgression,
                                    false,
                                    workTimeListByMonthResponse.LabelSummary,
                                    workTimeListByMonthResponse.MonthEffectiveTotalTimeText,
                                    workTimeListByMonthResponse.HideMonthExpectedTotalTime ? string.Empty : " / " + workTimeListByMonthResponse.MonthExpectedTotalTimeText,
                                    workTimeListByMonthResponse.HideMonthAdditionalTotalTime ? string.Empty : workTimeListByMonthResponse.MonthAdditionalTotalTimeText,
                                    workTimeListByMonthResponse.MonthTotalExpense != decimal.Zero,
                                    workTimeListByMonthResponse.MonthTotalExpenseText,
                                    workTimeListByMonthResponse.TravelTimeActive,
                                    workTimeListByMonthResponse.MonthEffectiveTravelTimeTotalTimeText,
                                    workTimeListByMonthResponse.MonthAdditionalTravelTimeTotalTimeText,
                                    workTimeListByMonthResponse.HideMonthAdditionalTotalTime);
        
                                responseReceivedAfterCall = true;
        
                                // The employee list and title are stored before AddToolbarItems
                                // runs, because that method reads both.
                                employeesForContext = workTimeListByMonthResponse.EmployeesForContext;
                                employeesForContextPageTitle = workTimeListByMonthResponse.Title;
        
                                AddToolbarItems();
                            }
                        );
                    }
                }
            }
            else if (callerWaiting.CallKind == CallKind.ObvaDexWorkTimeListByWeek)
            {
                if (result is WorkTimeListByWeekResponse workTimeListByWeekResponse)
                {
                    if (CheckIfNoWarningAndError(workTimeListByWeekResponse))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                            {
                                Title = UiHelper.FormatBarTitle(workTimeListByWeekResponse.Title, currentDesignStyleApp);
        
                                if (!string.IsNullOrEmpty(workTimeListByWeekResponse.Subtitle))
                                {
                                    titleLabel.Label.Text = workTimeListByWeekResponse.Subtitle;
                                }
                                else
                                {
                                    generalGridLayout.RowDefinitions[0].Height = 0;
                                }
                                
                                if (list != null)
                                {
                                    list.Clear();
        
                                    foreach (var c in workTimeListByWeekResponse.WorkTimeItems)
                                    {
                                        list.Add(new ProgressBarCellElement().FillFromContainer(c, workTimeListByWeekResponse.StatesBgColor, workTimeListByWeekResponse.StatesPictures));
                                    }
        
                                    CreateAndAddListView();

                                    generalGridLayout.RowDefinitions[2].Height = listView.HeightRequest;
                                }

                                // Same scaling as in the month branch, using the week totals.
                                double scaledWidth = workTimeListByWeekResponse.WeekMaximalTotalTime.TotalMinutes != 0 ? workTimeListByWeekResponse.WeekExpectedTotalTime.TotalMinutes / workTimeListByWeekResponse.WeekMaximalTotalTime.TotalMinutes : 1.0;
                                double width = ObvaDexManager.ProgressBarWidth * scaledWidth;

                                // Same ratio as in the month branch, using the week totals.
                                double valueForProgression = workTimeListByWeekResponse.WeekEffectiveTotalTime.TotalMinutes / (workTimeListByWeekResponse.WeekExpectedTotalTime.TotalMinutes != 0 ? workTimeListByWeekResponse.WeekExpectedTotalTime.TotalMinutes : 1.0);

                                ReusableViewsObvaDex.UpdateSummaryProgressBarGridWithExpenseAndTravel(
                                    summaryProgressBarGrid,
                                    width,
                                    valueForProgression,
                                    false,
                                    workTimeListByWeekResponse.LabelSummary,
                                    workTimeListByWeekResponse.WeekEffectiveTotalTimeText,
                                    workTimeListByWeekResponse.HideWeekExpectedTotalTime ? string.Empty : " / " + workTimeListByWeekResponse.WeekExpectedTotalTimeText,
                                    workTimeListByWeekResponse.HideWeekAdditionalTotalTime ? string.Empty : workTimeListByWeekResponse.WeekAdditionalTotalTimeText,
                                    workTimeListByWeekResponse.WeekTotalExpense != decimal.Zero,
                                    workTimeListByWeekResponse.WeekTotalExpenseText,
                                    workTimeListByWeekResponse.TravelTimeActive,
                                    workTimeListByWeekResponse.WeekEffectiveTravelTimeTotalTimeText,
                                    workTimeListByWeekResponse.WeekAdditionalTravelTimeTotalTimeText,
                                    workTimeListByWeekResponse.HideWeekAdditionalTotalTime);

                                responseReceivedAfterCall = true;
                                
                                employeesForContext = workTimeListByWeekResponse.EmployeesForContext;
                                employeesForContextPageTitle = workTimeListByWeekResponse.Title;
                        
                                AddToolbarItems();
                            }
                        );
                    }
                }
            }

            // Runs at once, while the UI updates above are only queued on the main thread. The
            // indicator may therefore close just before the list changes.
            pageBase?.HideWaiting();
        }

        /// <summary>
        /// Joins every error message, then every warning message, each followed by a newline. Any
        /// message shows them in one alert and returns false, so the caller skips the update.
        /// </summary>
        public bool CheckIfNoWarningAndError(ResponseBase responseBase)
        {
            string errorsOrWarnings = string.Empty;

            foreach (var se in responseBase.Errors)
            {
                errorsOrWarnings += se.Message + "\n";
            }

            foreach (var sw in responseBase.Warnings)
            {
                errorsOrWarnings += sw.Message + "\n";
            }

            if (errorsOrWarnings != string.Empty)
            {
                Device.BeginInvokeOnMainThread(async () => await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, errorsOrWarnings, GlobalResources.Ok));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the same fixed Uri whatever call is passed in.
        /// </summary>
        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            return new Uri("http://www.vendor.example/");
        }
    }
}
