/*
 * Builds a detail page for one day's entry, either work time or absence, on top of state held by
 * the ObvaDexManager singleton. Field initializers copy the selected date, validation flags, the
 * day's response and the selected event from that singleton when the page is created. The
 * constructor decides the entry kind and read-only mode, then defers building lists, layout and
 * comment containers to a delayed main-thread callback wrapped in a waiting indicator. Back
 * navigation first closes open search overlays or popups before the page may pop. Teardown
 * detaches the page from singleton events and task view models and cleans up both pickers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MobileApp.Ui.DefaultView;
using MobileApp.Logic;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Ui;
using MobileApp.Logic.Service;
using MobileApp.Specific.Ui.ObvaDex.Cell;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Helper;
using MobileApp.Ui.Container;
using MobileApp.Common.Enums;
using MobileApp.Ui.Controls;
using MobileApp.Ui.Helper;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;
using ModalPagePopup = Rg.Plugins.Popup.Pages.PopupPage;
using ModalNavigationPage = Rg.Plugins.Popup.Extensions.NavigationExtension;
using Rg.Plugins.Popup.Extensions;
using Diacritics.Extensions;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Essentials;

namespace MobileApp.Specific.Ui.ObvaDex
{
    public partial class EventDetailObvaDex : MobileApp.Ui.Extension.ContentPageExtended, IApiCallerDone
    {
        private const int TaskRowHeight = 62;

        private PageBase pageBase;
        private DataContentPageElement contentElement;
        private EventKind currentEventKind = EventKind.WorkTime;
        private bool firstAppearing = true;
        /// <summary>
        /// Static state is shared by every instance of this page, so each constructor overwrites it
        /// and the most recently constructed page's values win.
        /// </summary>
        private static DesignStylePage currentDesignStyleApp;
        private static DataContentPageElement contentElement_ = null;
        private static DesignStylePage currentDesignStyleList_ = null;

        public static DataContentPageElement ContentElement
        {
            get { return contentElement_; }
            set { contentElement_ = value; }
        }
        public static DesignStylePage CurrentDesignStyleList
        {
            get { return currentDesignStyleList_; }
            set { currentDesignStyleList_ = value; }
        }

        private IList<CommentInfoView> commentInfoByTaskViews = new List<CommentInfoView>();
        private IList<CommentInfoContainerNotify> commentInfoContainerByTask = new List<CommentInfoContainerNotify>();
        private List<WorkTimeItemContainer> allEvents;
        private List<SearchCellElement> searchOtherEmployeesList = new List<SearchCellElement>();
        private ListDictionary absencesList;
        private IList<PickerItem> projectsList;
        private ListDictionary bonusDefinitionsList;
        private IList<int> selectedOtherEmployees = new List<int>();
        private WorkTimeModifyRequest modifiedEvent;
        private List<ExpenseModifyContainer> modifiedExpenses;
        private DateTime selectedDayTime = DateTime.Now;
        /// <summary>
        /// These initializers read the singleton once per page, before the constructor body runs;
        /// later changes in the manager are not seen by these copies.
        /// </summary>
        private int selectedDay = ObvaDexManager.Instance().SelectedDayIndex;
        private int selectedMonth = ObvaDexManager.Instance().SelectedMonthIndex;
        private int selectedYear = ObvaDexManager.Instance().SelectedYearIndex;
        private bool byDayValidationBySup = ObvaDexManager.Instance().ByDayValidationBySup;
        private bool byDayValidationByPm = ObvaDexManager.Instance().ByDayValidationByPm;
        private WorkTimeByDayResponse eventsByDay = ObvaDexManager.Instance().EventsByDay;
        private WorkTimeItemContainer selectedEvent = ObvaDexManager.Instance().SelectedEvent;
        private ListViewDefault expenseListView;
        private List<ExpenseContainerNotify> expenseList;
        private ListViewDefault searchProjectListView;
        private List<SearchCellElement> searchProjectList;
        private ListViewDefault taskListView;
        private ObservableCollection<TaskContainerViewModel> taskList;
        private ObservableCollection<ProjectTaskContainer> obervableTasks;
        private ButtonViewDefault absenceButton;
        private ButtonViewDefault workTimeButton;
        private Grid generalGridLayout;
        private Grid expenseGrid;
        private Grid pauseGrid;
        private Grid allDayGrid;
        private Grid projectGrid;
        private Grid taskGrid;
        private View taskGridContainer;
        private CommentInfoView commentInfoView;
        private CommentInfoContainerNotify commentInfoContainer;
        private StackLayoutDefault infoCommentByTaskStack;
        private Grid infoCommentGrid;
        private Grid travelTimeGrid;
        private Grid otherEmployeesGrid;
        private Grid absenceGrid;
        private LabelExtendedViewDefault projectPickerEditor;
        private PickerList projectsPickerList;
        private View projectsPickerListView;
        private PickerItem selectedProject;
        private Picker bonusDefinitionPicker;
        private Picker absencePicker;
        private Grid searchProjectGridLayout;
        private LabelViewDefault noItemInProjectListLabel;
        private LabelExtendedViewDefault otherEmployeesPickerEditor;
        private PickerMultiList otherEmployeesPickerList;
        private View otherEmployeesPickerListView;
        private ListViewDefault searchOtherEmployeesListView;
        private IList<PickerItem> otherEmployeesList;
        private LabelViewDefault noItemInOtherEmployeeListLabel;
        private Grid searchOtherEmployeesGridLayout;
        private EntryViewDefault searchOtherEmployeeEntry;
        private bool otherEmployeesActive;
        private Switch allDaySwitch;
        private Switch pauseSwitch;
        private TimePicker startTimePicker;
        private TimePicker endTimePicker;
        private TimePicker durationTimePicker;
        private TimePicker travelTimePicker;
        private Color selectionColor;
        private Color deselectionColor;
        private bool isReadOnly;
        private bool popupDisplayed;
        /// <summary>
        /// Timestamp string with millisecond precision (17 digits), passed to the comment container
        /// so it carries an identifier tied to this page instance's creation time.
        /// </summary>
        private string viewInstance = DateTime.Now.ToString("yyyyMMddHHmmssfff");
        private Image openFurnitureButton;

        /// <summary>
        /// Static, so a popup opened from any cell is visible here; the constructor resets it to
        /// false and back handling reads and clears it.
        /// </summary>
        public static bool PopupDisplayedInCell { get; set; }

        public EventDetailObvaDex(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            if (contentElement == null)
            {
                throw new ArgumentNullException(nameof(contentElement));
            }
            PopupDisplayedInCell = false;
            ObvaDexManager.Instance().DiscardDataAfterChildPop = true;

            this.contentElement = contentElement;
            ContentElement = this.contentElement;
            IsModal = isModal;
            CurrentDesignStyleList = contentElement.DesignStylePageSafe();
            currentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;

            // Example: an existing event with a SelectedAbsence opens as Absence; with no event
            // and CanCreateNewWorkTime false it also opens as Absence; otherwise it stays
            // WorkTime. The deferred layout code repeats the same three-way choice.
            if (selectedEvent?.SelectedAbsence != null)
            {
                currentEventKind = EventKind.Absence;
            }

            if (selectedEvent == null && !eventsByDay.CanCreateNewWorkTime)
            {
                currentEventKind = EventKind.Absence;
            }

            // && binds tighter than ||, so the page is read-only when either by-day validation
            // flag is set, or when an event exists and is verified and locked; a new entry (null
            // event) is only read-only through the flags.
            isReadOnly = byDayValidationByPm || byDayValidationBySup || selectedEvent != null && selectedEvent.IsVerifiedAndLocked;

            EnableBackButtonOverride = true;
            // The same hook that blocks a pop while a search overlay is open is used for the
            // custom back button, so that button hides the overlay instead of leaving.
            CustomBackButtonAction = PopAllowedHook;

            // The three singleton values must form a valid calendar date, because the DateTime
            // constructor throws ArgumentOutOfRangeException otherwise, for example for a month of
            // 0 or day 31 in a 30-day month.
            selectedDayTime = new DateTime(selectedYear, selectedMonth, selectedDay);

            // ToList makes a separate list, so adding or removing items in allEvents does not
            // change the response's collection, although the item objects themselves are shared.
            allEvents = eventsByDay.WorkTimeItems.ToList();

            UiHelper.RefreshNavigationAndStatusBar(contentElement);
            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());
            // The constructor returns before this runs, so Content, the picker sources and the
            // comment container are still null right after construction and when
            // pageBase.OnAppearing is called below.
            Task.Delay(UiConstants.DelayForUiAnimationMiddleLong).ContinueWith(task =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    pageBase.ShowWaiting();
                    try
                    {
                    // The source lists are created empty just before each Build call fills them,
                    // and all four are filled before BuildLayout needs them.
                    absencesList = new ListDictionary();
                    BuildAbsenceList();
                    projectsList = new List<PickerItem>();
                    BuildProjectList();
                    otherEmployeesList = new List<PickerItem>();
                    BuildOtherEmployeeList();
                    bonusDefinitionsList = new ListDictionary();
                    BuildBonusDefinitionList();

                    selectionColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor);
                    deselectionColor = ObvaDexManager.SelectionColor;
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Background.BackgroundColor);

                    var employeeSuffixTitle = string.Empty;
                    // The initials suffix is added only when an employee context other than -1 is
                    // set, the id matches one of EmployeesForEntries, and that employee is not the
                    // current user; otherwise the title is the day title alone.
                    if (EmployeeContextObvaDex.EmployeeContextCurrentEmployee != -1)
                    {
                        var employee = eventsByDay.EmployeesForEntries.Where(e => e.Id == EmployeeContextObvaDex.EmployeeContextCurrentEmployee).FirstOrDefault();
                        if (employee != null && employee.IsMe == false)
                        {
                            employeeSuffixTitle = $" ({ObvaDexManager.InitialsOfPerson(employee.Label)})";
                        }
                    }
                    Title = UiHelper.FormatBarTitle(eventsByDay.Title + employeeSuffixTitle, currentDesignStyleApp);
                    Content = pageBase.PreparePanel(BuildLayout(), false);

                    expenseList = new List<ExpenseContainerNotify>();
                    searchProjectList = new List<SearchCellElement>();
                    InitExpenseContent();
                    // A new entry has no CommentInfo, so it gets a fresh empty
                    // InfoCommentContainer; ByDayForValidation is true when either validation flag
                    // is set, matching part of the read-only rule.
                    commentInfoContainer = new CommentInfoContainerNotify(selectedEvent?.CommentInfo != null ? selectedEvent.CommentInfo : new InfoCommentContainer(), viewInstance)
                    {
                        Label = eventsByDay.CommentInfoWorkTimeLabel,
                        StatesBgColor = eventsByDay.StatesBgColor,
                        StatesPictures = eventsByDay.StatesPictures,
                        ByDayForValidation = byDayValidationByPm || byDayValidationBySup
                    };

                    // Clean up because of Static handler. 
                    ObvaDexManager.Instance().CommentInfoCellEvent -= CommentInfoCellEventReceived;
                    // Removing before adding keeps at most one registration of this handler for
                    // this page, even if this code runs again; PageDestroyedHook removes it once
                    // more.
                    ObvaDexManager.Instance().CommentInfoCellEvent += CommentInfoCellEventReceived;
                    RefreshTaskDuration();

                    if (selectedEvent != null)
                    {
                        if (selectedEvent.SelectedAbsence != null)
                        {
                            ReplaceWorkTimeByAbsence();
                        }
                        else
                        {
                            ReplaceAbsenceByWorkTime();
                        }
                    }
                    else if (!eventsByDay.CanCreateNewWorkTime)
                    {
                        ReplaceWorkTimeByAbsence();
                    }
                    else
                    {
                        ReplaceAbsenceByWorkTime();
                    }

                    // commentInfoView is assigned only by the layout or replacement code, so it
                    // can still be null here and the content is then not shown.
                    if (commentInfoView != null)
                    {
                        commentInfoView.DisplayContent(commentInfoContainer);
                    }

                    RefreshInfoCommentForTasks();
                    }
                    finally
                    {
                        // Inside finally, the waiting indicator is hidden even when building the
                        // lists or layout throws.
                        pageBase?.HideWaiting();
                    }
                });
            });
            pageBase.OnAppearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (firstAppearing == true)
            {
                firstAppearing = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// The singleton outlives this page, so its event handlers are removed here; removing a
        /// handler that was never added has no effect on a C# event.
        /// </summary>
        protected override void PageDestroyedHook()
        {
            base.PageDestroyedHook();

            ObvaDexManager.Instance().ExpenseCellEvent -= ExpenseCellEventReceived;
            ObvaDexManager.Instance().CommentInfoCellEvent -= CommentInfoCellEventReceived;

            // Each task view model is unhooked before the list is cleared, so a view model still
            // referenced elsewhere no longer calls back into this destroyed page.
            if (taskList != null && taskList.Count > 0)
            {
                foreach (var task in taskList)
                {
                    task.PropertyChanged -= TaskViewModel_PropertyChanged;
                }
                taskList.Clear();
            }

            // Each picker is cleaned up and then nulled, so a repeated call skips the cleanup.
            if (projectsPickerList != null)
            {
                projectsPickerList.CleanUp();
                projectsPickerList = null;
            }
            if (otherEmployeesPickerList != null)
            {
                otherEmployeesPickerList.CleanUp();
                otherEmployeesPickerList = null;
            }
        }

        /// <summary>
        /// Returning true consumes the back press, and exactly one layer closes per press, in this
        /// order: project search overlay, other-employees search overlay, project picker popup,
        /// cell popup; only when none is open does the default handling run.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (searchProjectGridLayout != null && searchProjectGridLayout.IsVisible)
            {
                searchProjectGridLayout.IsVisible = false;

                return true;
            }

            if (searchOtherEmployeesGridLayout != null && searchOtherEmployeesGridLayout.IsVisible)
            {
                searchOtherEmployeesGridLayout.IsVisible = false;

                return true;
            }

            if (popupDisplayed)
            {
                // Back while the project picker is shown acts like pressing its cancel button; the
                // handler is called with null sender and arguments.
                ProjectsPickerListCancelClicked(null, null);
                return true;
            }

            if (PopupDisplayedInCell)
            {
                // The flag is cleared and the popup popped inside the queued main-thread action,
                // while true is returned at once, so the pop finishes after this method returns.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    PopupDisplayedInCell = false;
                    await NavigationState.NavigationPage.Navigation.PopPopupAsync(true);
                });

                return true;
            }

            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Returning false keeps the page on the stack and only hides the open search overlay;
        /// unlike OnBackButtonPressed, open popups do not block the pop here.
        /// </summary>
        protected override bool PopAllowedHook()
        {
            if (searchProjectGridLayout != null && searchProjectGridLayout.IsVisible)
            {
                searchProjectGridLayout.IsVisible = false;

                return false;
            }
            if (searchOtherEmployeesGridLayout != null && searchOtherEmployeesGridLayout.IsVisible)
            {
                searchOtherEmployeesGridLayout.IsVisible = false;

                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true unconditionally, whatever overlay or popup is open.
        /// </summary>
        protected override bool CancellableBackHook()
        {
            return true;
        }
    }
}
