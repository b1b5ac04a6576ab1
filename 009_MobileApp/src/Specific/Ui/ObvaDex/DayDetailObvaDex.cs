/*
 * Shows one day of time entries, either for the user or for a validator, by fetching the day from
 * the server and rebuilding the page from each reply. Every server request is wrapped in a
 * CallerWaiting and queued through pageBase. Replies come back through the IApiCallerDone members,
 * where CallResultOk branches on the call kind and updates widgets on the main thread. The
 * selected date, the validation mode and the last reply (response and eventsByDay) are shared
 * state that the tap handlers read, so most actions need a completed day load first. A one-second
 * timer redraws a running work timer and keeps the device clock aligned with the server, and
 * expense cells report edits through ObvaDexManager events that become expense-modify calls.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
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
using MobileApp.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.Controls;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.Platform;
using MobileApp.Ui.ViewElement;
using MobileApp.Specific.Logic.ObvaDex;
using MobileApp.Specific.Resources;
using MobileApp.Specific.Ui.ObvaDex.Cell;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using static Xamarin.Essentials.Permissions;

namespace MobileApp.Specific.Ui.ObvaDex
{
	/// <summary>
	/// PageBase receives this page in its constructor, and the IApiCallerDone members near the end
	/// of the class handle each queued call's outcome by its call kind.
	/// </summary>
	public class DayDetailObvaDex : ContentPageExtended, IApiCallerDone
	{
		/// <summary>
		/// Negative offset added to the computed list row height. With a platform row height of 60
		/// and item paddings of 5 and 5, rows come out at 70 - 15 = 55. It is public and read again
		/// when the list height is recomputed in CallResultOk, so both places stay in step.
		/// </summary>
		public const int RowHeightExtraHeight = -15;

		/// <summary>
		/// Row indexes into generalGridLayoutScrollable. Each must match the order of the
		/// RowDefinitions in BuildLayout, because Children.Add and RowDefinitions[...] use these
		/// numbers directly.
		/// </summary>
		private const int GeneralGridHeaderWarningGridRow = 0;
		private const int GeneralGridSummaryProgressGridRow = 1;
		private const int GeneralGridSummaryTravelTimeGridRow = 2;
		private const int GeneralGridSummaryExpenseGridRow = 3;
		private const int GeneralGridWorkTimeListGridRow = 4;
		private const int GeneralGridAddEventGridRow = 5;
		private const int GeneralGridExpenseListGridRow = 6;
		private const int GeneralGridValidationGridRow = 7;
		private const int GeneralGridEmptyZoneForKeyboardGridRow = 8;

		private const int ExpenseListCellAdjustment = 1;
		/// <summary>
		/// Extra height per expense row on Android. At 0, the Android branch in
		/// CreateAndAddExpenseListView adds nothing.
		/// </summary>
		private const int ExpenseListCellAdjustmentAndroid = 0;

		/// <summary>
		/// Return value of the one-second timer callback. Once CleanUp(true) sets it to false, the
		/// timer is not rescheduled. It is volatile because page teardown writes it and the timer
		/// reads it.
		/// </summary>
		private volatile bool viewInExecution = true;
		/// <summary>
		/// Lets OnAppearing skip the first appearance, because the constructor already schedules
		/// the initial day load.
		/// </summary>
		private bool firstAppearing = true;
		/// <summary>
		/// The date, the validation mode and the validation subject are copied from the
		/// ObvaDexManager singleton when the page is created. After that, selectedDay/Month/Year
		/// follow each accepted day reply and are written back to the manager before child pages
		/// open.
		/// </summary>
		private int selectedDay = ObvaDexManager.Instance().SelectedDayIndex;
		private int selectedMonth = ObvaDexManager.Instance().SelectedMonthIndex;
		private int selectedYear = ObvaDexManager.Instance().SelectedYearIndex;
		private bool byDayValidationBySup = ObvaDexManager.Instance().ByDayValidationBySup;
		private bool byDayValidationByPm = ObvaDexManager.Instance().ByDayValidationByPm;
		private int selectedEmployeeId = ObvaDexManager.Instance().SelectedEmployeeId;
		private int selectedProjectId = ObvaDexManager.Instance().SelectedProjectId;
		/// <summary>
		/// Timestamp strings with millisecond precision that tag expense events. viewInstance stays
		/// fixed for this page, while listViewInstance is regenerated each time the expense list is
		/// rebuilt. ExpenseCellEventReceived drops events whose tags do not match.
		/// </summary>
		private string viewInstance = DateTime.Now.ToString("yyyyMMddHHmmssfff");
		private string listViewInstance = DateTime.Now.ToString("yyyyMMddHHmmssfff");

		/// <summary>
		/// Clock-sync and timer-display state. A null lastSynchronization means a sync is due on
		/// the next tick. lastLocalTime is the device time seen on the previous tick.
		/// synchronizationRunning keeps SynchronizeTime from starting again while a sync is in
		/// progress.
		/// </summary>
		private TimeSpan? lastDurationDisplayed;
		private DateTime? lastSynchronization;
		private DateTime? lastLocalTime;
		private bool synchronizationRunning;

		/// <summary>
		/// Time of the previous RefreshDisplayedTimer pass that had a running timer. It tells
		/// whether two ticks are close enough together for their clocks to be compared.
		/// </summary>
		private DateTime? refreshDisplayTimerLastExecution;

		private PageBase pageBase;
		private DataContentPageElement contentElement;
		private WorkTimeByDayResponse eventsByDay;
		private ListViewDefault listView;
		private List<DisplayListCellContainerForList> list;
		private ListViewDefault expenseListView;
		private List<ExpenseContainerNotify> expenseList;
		private Grid generalGridLayout;
		private Grid generalGridLayoutScrollable;
		private Grid headerWarningGridLayout;
		private Grid rejectActionGridLayout;
		private Grid summaryExpenseGrid;
		private Grid summaryProgressBarGrid;
		private Grid travelTimeProgressBarGrid;
		private Grid validationGridLayout;
		private Editor validationRemarkEditor;
		private Image addEventImageButton;
		private Image timeclockStartImageButton;
		private Image timerStartImageButton;
		private Image timeclockStopImageButton;
		private Image timerStopImageButton;
		private Image timerEditImageButton;
		private LabelExtendedViewDefault headerWarningLabel;
		private LabelExtendedViewDefault rejectValidationRemarkLabel;
		private LabelExtendedViewDefault timerStartTimeLabel;
		private LabelExtendedViewDefault timerDurationLabel;
		private Image copyDayImageButton;
		private DatePicker copyDatePicker;
		private EntryViewDefault copyDateEntry;
		private DateTime copyDateEntryValue;
		private LabelViewDefault copyLabelInfo;
		private ButtonViewDefault validationReject;
		private ButtonViewDefault validationAccept;
		/// <summary>
		/// Latest day reply accepted by CallResultOk. Unlike eventsByDay, it is set even when a
		/// department prompt follows. The timer, validation, header and context handlers all read
		/// it, so those handlers assume a day has loaded.
		/// </summary>
		private WorkTimeByDayResponse response;
		private ButtonViewDefault rejectActionRevalidate;

		/// <summary>
		/// Set to 1 while a day load is in flight. UpdateAllContent explains how it gates further
		/// loads.
		/// </summary>
		private volatile int byDayInCall;

		private bool isDestroyed;
		private LabelExtendedViewDefault labelPreviousDay;
		private LabelExtendedViewDefault labelNextDay;

		private View copyDefinitionView;

		private DatePicker calendarDatePicker;
		private PickerDateModal pickerDatePopup;
		private View pickerDatePopupView;
		private bool popupDisplayed;
		/// <summary>
		/// Cell to open after a work-time modify reply reloads the day. 0 means none, -1 opens the
		/// running timer in the event editor, and any other value is a WorkItemId in the reloaded
		/// list.
		/// </summary>
		private int triggerOpenDisplayListCell;
		/// <summary>
		/// Tells the shared date popup whether its OK result navigates to another day or fills the
		/// copy-from field.
		/// </summary>
		private DatePickerTarget datePickerTarget;
		private EmployeeContextObvaDex employeeContextObvaDex;
		private View contextPickerView;
		private View employeeContextActionView;
		private ImageButton employeeContextMeImageButton;
		private LabelExtendedViewDefault employeeContextOther;
		/// <summary>
		/// Records which time-clock action the scanner page was opened for.
		/// PageActivatedAfterChildPop reads it when that page is popped and then resets it to None.
		/// </summary>
		private BarcodeScanType currentBarcodeScanType;
		/// <summary>
		/// Throttle for CheckIsToday: the server is asked at most once per 60 seconds, and every
		/// day load also refreshes this time.
		/// </summary>
		private DateTime? lastIsTodayCall;

		/// <summary>
		/// Serializes the part of ExpenseCellEventReceived that reads eventsByDay.Expenses and
		/// builds a request, because those handlers run inside Task.Run on pool threads.
		/// </summary>
		private readonly object expenseCellEventLocker = new object();
		/// <summary>
		/// Catalog ids, as invariant-culture strings, whose checkbox switch call is still pending.
		/// A second switch on the same catalog is not sent while its id is here. The bag is emptied
		/// on every expense reply and on invalid results.
		/// </summary>
		private ConcurrentBag<string> callsInProcessingExpenseChange = new ConcurrentBag<string>();

		public DayDetailObvaDex(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
		{
			if (contentElement == null)
			{
				throw new ArgumentNullException(nameof(contentElement));
			}

			// Cleared so that returning from a child page reloads the day, unless that child sets
			// the flag again.
			ObvaDexManager.Instance().DiscardDataAfterChildPop = false;

			this.contentElement = contentElement;
			IsModal = isModal;
			UiHelper.RefreshNavigationAndStatusBar(contentElement);
			pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());

			CurrentDesignStyleList = contentElement.DesignStylePageSafe();
			CurrentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
			employeeContextObvaDex = new EmployeeContextObvaDex(CurrentDesignStyleApp, EmployeeContextChanged, EmployeeContextCancelled);

			BackgroundColor = DesignStyleHelper.ConvertFromHex(CurrentDesignStyleApp.Background.BackgroundColor);
			Title = UiHelper.FormatBarTitle(string.Empty, CurrentDesignStyleApp);
			// BuildLayout must run before listView is used just below, because it creates listView
			// and every other widget field.
			Content = pageBase.PreparePanel(BuildLayout(), false);

			// This empty list is replaced by a new List on each day reply, which is why
			// ItemsSource is reassigned there.
			list = new List<DisplayListCellContainerForList>();
			listView.ItemsSource = list;

			expenseList = new List<ExpenseContainerNotify>();

			// Waits UiConstants.DelayForUiAnimationApiCall, then queues the first day load on the
			// main thread and starts the refresh timer.
			Task.Delay(UiConstants.DelayForUiAnimationApiCall).ContinueWith((task) => 
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					UpdateAllContent(null, false, false, null);
				});

				// Ticks once per second for the life of the page. An InvalidOperationException
				// from a refresh is swallowed, so one failed tick does not stop the timer.
				Device.StartTimer(TimeSpan.FromSeconds(1), () =>
				{
					try
					{
						RefreshDisplayedTimer();
					}
					catch (InvalidOperationException)
					{
					}

					// Returning false ends Device.StartTimer, which happens only after
					// PageDestroyedHook has called CleanUp(true).
					return viewInExecution;
				});
			});

			// Opens a date chooser when the toolbar calendar is selected. Android focuses the
			// hidden native DatePicker created in BuildLayout. Other platforms push the shared
			// PickerDateModal view in a new popup, preset to the day shown.
			MessagingCenter.Subscribe<InternalEvent>(this, "CalendarToolbarSelected", (eventMessage) =>
				{
					if (Device.RuntimePlatform == Device.Android)
					{
						calendarDatePicker.Focus();
					}
					else
					{
						Device.BeginInvokeOnMainThread(async () =>
						{
							datePickerTarget = DatePickerTarget.CalendarNavigate;
							pickerDatePopup.DefineCurrentDate(new DateTime(selectedYear, selectedMonth, selectedDay));
							var pickDatePopup = new PopupPage {IsAnimationEnabled = false, HasSystemPadding = true};
							pickDatePopup.Content = pickerDatePopupView;
							popupDisplayed = true;
							await NavigationState.NavigationPage.Navigation.PushPopupAsync(pickDatePopup, false);
						});
					}
				});

			pageBase.OnAppearing();
		}

		/// <summary>
		/// Milliseconds to add to DateTime.Now to approximate server time, as measured by
		/// SynchronizeTime. Because it is static, the offset carries over to later instances of
		/// this page.
		/// </summary>
		public static double DeltaTimeInMilliseconds { get; set; }

		/// <summary>
		/// Static design styles assigned in each constructor. The list cells and the row-height
		/// calculation in CallResultOk read them, so the styles of the most recently built page
		/// apply.
		/// </summary>
		public static DesignStylePage CurrentDesignStyleList { get; set; }

		public static DesignStylePage CurrentDesignStyleApp { get; set; }

		/// <summary>
		/// Skips the first appearance. On later returns to the page, it asks the server whether the
		/// shown day is still today.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();

			if (firstAppearing)
			{
				firstAppearing = false;
				return;
			}

			Device.BeginInvokeOnMainThread(async () =>
			{
				await CheckIsToday();
			});
		}

		protected override void OnDisappearing()
		{
			CleanUp(false);
			base.OnDisappearing();
		}

		protected override void DisappearedHook()
		{
			CleanUp(false);
			base.DisappearedHook();
		}

		protected override bool OnBackButtonPressed()
		{
			return base.OnBackButtonPressed();
		}

		/// <summary>
		/// Back first closes an open popup, then hides the copy overlay, and only then falls back
		/// to normal back navigation. An open popup is closed through the date picker's cancel
		/// handler, which pops whatever popup is on top and resets popupDisplayed.
		/// </summary>
		protected override bool BackButtonPressedHook(bool defaultResult)
		{
			if (popupDisplayed)
			{
				PickerDatePopupCancelClicked(null, null);
				return true;
			}

			if (copyDefinitionView != null && copyDefinitionView.IsVisible)
			{
				copyDefinitionView.IsVisible = false;
				return true;
			}

			return base.BackButtonPressedHook(defaultResult);
		}

		protected override void PageHiddenHook()
		{
			CleanUp(false);
		}

		/// <summary>
		/// The destroyed flag is set first so that a queued UpdateAllContent lambda bails out. Then
		/// the expense event and messaging subscriptions are removed, the timer is stopped through
		/// CleanUp(true), and both popups are cleaned up.
		/// </summary>
		protected override void PageDestroyedHook()
		{
			isDestroyed = true;
			base.PageDestroyedHook();
			ObvaDexManager.Instance().ExpenseCellEvent -= ExpenseCellEventReceived;
			CleanUp(true);
			MessagingCenter.Unsubscribe<InternalEvent>(this, "CalendarToolbarSelected");

			if (pickerDatePopup != null)
			{
				pickerDatePopup.CleanUp();
				pickerDatePopup = null;
			}

			if (employeeContextObvaDex != null)
			{
				employeeContextObvaDex.CleanUp(contextPickerView);
				employeeContextObvaDex = null;
			}

		}

		/// <summary>
		/// Runs when a child page is popped. After a barcode scan, it sends a time-clock start or
		/// stop. Otherwise it clears the selected event and reloads the day unless the child asked
		/// to keep the data.
		/// </summary>
		public override void PageActivatedAfterChildPop()
		{
			base.PageActivatedAfterChildPop();

			// currentBarcodeScanType is set just before the scanner page is pushed, so this branch
			// handles only the return from that page.
			if (currentBarcodeScanType == BarcodeScanType.ScanTimeClockStart
			    || currentBarcodeScanType == BarcodeScanType.ScanTimeClockStop)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					// Nothing is sent if no day has loaded or the scanner returned nothing. In
					// either case the scan state is reset at the end.
					if (response != null && !string.IsNullOrEmpty(BarecodeReaderElement.LastScan))
					{
						DateTime now = DateTime.Now;

						TimeSpan duration = this.TimerCurrentDuration();
						TimerStopAction timerStopAction = TimerStopAction.None;

						if (timerStopAction == TimerStopAction.Cancel)
						{
							currentBarcodeScanType = BarcodeScanType.None;
							BarecodeReaderElement.LastScan = null;
							return;
						}

						WorkTimeModifyRequest request = new WorkTimeModifyRequest
						{
							ActionDelete = timerStopAction == TimerStopAction.Delete,
							EmployeeUser = Settings.Account.Email,
							Year = selectedYear,
							Month = selectedMonth,
							Day = selectedDay,
							WorkTimeKind = 0,
							FromDate = now,
							ToDate = now,
							IsFullDay = false,
							Expenses = new List<ExpenseModifyContainer>(),
							SelectedDepartmentId = response.SelectedDepartmentId,
							TravelTimeInMinutes = 0,
							TimerStart = currentBarcodeScanType == BarcodeScanType.ScanTimeClockStart,
							TimerStop = currentBarcodeScanType == BarcodeScanType.ScanTimeClockStop,
							CodeScan = BarecodeReaderElement.LastScan,
							TimerStopAction = (int) timerStopAction,
							DeviceLocalTime = DateTime.Now,
							IsToday = response.IsToday
						};

						// -1 means the user's own entries. Any other value sends the request for
						// the team member chosen in the context picker.
						if (EmployeeContextObvaDex.EmployeeContextCurrentEmployee != -1)
						{
							request.TeamEmployees = new List<int>();
							request.TeamEmployees.Add(EmployeeContextObvaDex.EmployeeContextCurrentEmployee);
						}

						// A stop must target the running work time. Its id, kind, start, travel
						// minutes, project and bonus come from response.WorkTimeInTimer and
						// override the values for the day shown. The date sent is the timer's
						// start day, not the day displayed.
						if (currentBarcodeScanType == BarcodeScanType.ScanTimeClockStop)
						{
							request.FromDate = response.WorkTimeInTimer.FromDate;
							request.Year = response.WorkTimeInTimer.FromDate.Year;
							request.Month = response.WorkTimeInTimer.FromDate.Month;
							request.Day = response.WorkTimeInTimer.FromDate.Day;
							request.WorkTimeKind = response.WorkTimeInTimer.WorkTimeKind;
							request.TravelTimeInMinutes = (int)Math.Round(response.WorkTimeInTimer.TravelTime.TotalMinutes);
							request.WorkTimeId = response.WorkTimeInTimer.Id;
							request.SelectedProjectId = response.WorkTimeInTimer.SelectedProject?.Id;
							request.BonusDefinition = response.WorkTimeInTimer.BonusDefinition;
							request.IsToday = response.IsToday;
						}

						request.IsToday = response.IsToday;

						// Time-clock calls are not retried and have CallTimeout set to 60. The
						// reply comes back as ObvaDexWorkTimeModify, which reloads the day.
						if (CrossConnectivity.Current.IsConnected)
						{
							Device.BeginInvokeOnMainThread(async () =>
							{
								var caller = new CallerWaiting(CallKind.ObvaDexWorkTimeModify,
									UiHelper.LanguageForApiCall,
									false, request);
								caller.NoRetry = true;
								caller.CallTimeout = 60;

								this.pageBase.ShowWaiting();
								await this.pageBase.EnqueueCaller(caller);
							});
						}
						else
						{
							Device.BeginInvokeOnMainThread(async () =>
							{
								await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation,
									GlobalResources.NetworkError,
									GlobalResources.Ok);
							});
						}
					}

					currentBarcodeScanType = BarcodeScanType.None;
					BarecodeReaderElement.LastScan = null;
				});

				return;
			}

			// Clears the event the child page was editing, so the next add starts with no
			// selection.
			if (ObvaDexManager.Instance().SelectedEvent != null)
			{
				ObvaDexManager.Instance().SelectedEvent = null;
			}

			// A child page can set DiscardDataAfterChildPop to skip this reload. The flag is reset
			// right after, so it affects only one return.
			if (!ObvaDexManager.Instance().DiscardDataAfterChildPop)
			{
				UpdateAllContent(null, false, false, null);

			}

			ObvaDexManager.Instance().DiscardDataAfterChildPop = false;

		}

		/// <summary>
		/// Asks how a running timer should end and returns None, Delete, Cancel or a server-defined
		/// action. When the duration is under one minute and TimerSaveTooShortDelete is set, a
		/// two-button alert is shown. Otherwise, the options in TimerStopActions are offered in an
		/// action sheet.
		/// </summary>
		private async Task<TimerStopAction> ConfirmedTimerStopAction(TimeSpan duration)
		{
			TimerStopAction timerStopAction = TimerStopAction.None;

			// Ici on a saisi un durée < 1 minute pour un compteur lancé par la pointeuse
			if (duration < TimeSpan.FromMinutes(1) && !string.IsNullOrEmpty(response.TimerSaveTooShortDelete))
			{
				// DisplayAlert returns true for its accept button, which here carries the No text.
				// So No yields Cancel and Yes yields Delete.
				if (!await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation,
					response.TimerSaveTooShortDelete,
					GlobalResources.No, GlobalResources.Yes))
				{
					timerStopAction = TimerStopAction.Delete;
				}
				else
				{
					timerStopAction = TimerStopAction.Cancel;
				}
			}
			// Ici le serveur nous propose des options basé sur la règle
			else if (response.TimerStopActions != null && response.TimerStopActions.Count > 0)
			{
				// Each option string has the form key-text. For "3-Keep", key 3 goes into
				// actionKeys and "Keep" into actionTexts at the same index. Entries with no dash
				// or a leading dash are skipped, and a non-numeric key makes Convert.ToInt32
				// throw.
				IList<int> actionKeys = new List<int>();
				IList<string> actionTexts = new List<string>();

				foreach (string el in response.TimerStopActions)
				{
					int firstMinus = el.IndexOf("-");
					if (firstMinus > 0)
					{
						actionKeys.Add(Convert.ToInt32(el.Substring(0, firstMinus)));
						actionTexts.Add(el.Substring(firstMinus + 1));
					}
				}

				string selectedResponse = string.Empty;
				if (actionTexts.Count > 0)
				{
					selectedResponse = await NavigationState.NavigationPage.DisplayActionSheet(
						string.Empty,
						GlobalResources.Cancel, null, actionTexts.ToArray());
					// Cancel in the sheet aborts the stop. A null or empty pick leaves the result
					// at None.
					if (selectedResponse == GlobalResources.Cancel)
					{
						return TimerStopAction.Cancel;
					}
				}

				if (!string.IsNullOrEmpty(selectedResponse))
				{
					// IndexOf finds the first matching text, so with two identical labels the key
					// of the first one is used.
					int selectedIndex = actionTexts.IndexOf(selectedResponse);
					timerStopAction = (TimerStopAction) actionKeys[selectedIndex];
				}
			}

			return timerStopAction;
		}

		/// <summary>
		/// Only the destroy path has an effect here, and it stops the one-second timer. Hide and
		/// disappear calls pass false and leave the timer running.
		/// </summary>
		private void CleanUp(bool destroyed)
		{
			if (destroyed)
			{
				viewInExecution = false;
			}
		}

		/// <summary>
		/// Builds every widget once and keeps it in a field, so later replies change only text,
		/// visibility and sizes. The outer grid has an auto-height row for the rejection notice and
		/// a star row for the scroll view. The floating overlays span both rows.
		/// </summary>
		private View BuildLayout()
		{
			var padding = CurrentDesignStyleApp.PaddingPlatform;
			Thickness marginTitlePicture = new Thickness(padding.Left + 5, padding.Top + 20, padding.Right + 5, padding.Bottom + 20);

			var btnTextColor = DesignStyleHelper.ConvertFromHex(CurrentDesignStyleApp.Button.TextColor);
			var btnBackgroundColor = DesignStyleHelper.ConvertFromHex(CurrentDesignStyleApp.Button.BackgroundColor);

			generalGridLayout = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = CurrentDesignStyleApp.PaddingPlatform,
				ColumnSpacing = 0,
				RowSpacing = 0,
				BackgroundColor = Color.Transparent,
				IsClippedToBounds = true,
				ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}, //
				},
				RowDefinitions = new RowDefinitionCollection
				{
					new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}, // Reject Action layout
					new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}, // Scrollable Layout
				}
			};

			// Only one of calendarDatePicker and pickerDatePopup is created, depending on the
			// platform. The popup's view is built once and placed in a new PopupPage each time a
			// date is picked.
			if (Device.RuntimePlatform == Device.Android)
			{
				calendarDatePicker = new DatePickerExtended()
				{
					Format = "D",
					VerticalOptions = LayoutOptions.CenterAndExpand,
					PickerKind = DatePickerExtended.PickerKindEnum.Compact,
					IsVisible = false,
					IsEnabled = true
				};
				calendarDatePicker.DateSelected += CalendarDatePicker_DateSelected;
			}
			else
			{
				pickerDatePopup = new PickerDateModal(CurrentDesignStyleApp, true, true, false);
				pickerDatePopupView = pickerDatePopup.BuildView();
				// Removing each handler before adding it keeps a single subscription per event.
				pickerDatePopup.OkClicked -= PickerDatePopupOkClicked;
				pickerDatePopup.OkClicked += PickerDatePopupOkClicked;
				pickerDatePopup.CancelClicked -= PickerDatePopupCancelClicked;
				pickerDatePopup.CancelClicked += PickerDatePopupCancelClicked;
			}

			// The previous-day and next-day buttons float 50 units above the bottom edge. Both
			// start hidden and are shown when the reply carries label text for them.
			labelPreviousDay = new LabelExtendedViewDefault(1, CurrentDesignStyleApp)
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.End,
				Margin = new Thickness(0, 0, 0, 50),
				IsClippedToBounds = true,
				Padding = 5,
				BackgroundColor = DesignStyleHelper.ConvertFromHex(CurrentDesignStyleApp.Button.BackgroundColor).MultiplyAlpha(0.9),
				Label =
				{
					Text = string.Empty,
					TextColor = DesignStyleHelper.ConvertFromHex(CurrentDesignStyleApp.Button.TextColor),
					FontSize = 16,
					FontAttributes = FontAttributes.Bold,
					HorizontalTextAlignment = TextAlignment.Start
				}
			};
			labelPreviousDay.Label.VerticalOptions = LayoutOptions.CenterAndExpand;
			labelPreviousDay.IsVisible = false;

			employeeContextActionView = PrepareEmployeeContextView();
			employeeContextActionView.HorizontalOptions = LayoutOptions.Start;
			employeeContextActionView.VerticalOptions = LayoutOptions.End;
			employeeContextActionView.Margin = new Thickness(10, 0, 0, 100);
			employeeContextActionView.IsVisible = false;

			labelNextDay = new LabelExtendedViewDefault(1, CurrentDesignStyleApp)
			{
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = labelPreviousDay.VerticalOptions,
				Margin = labelPreviousDay.Margin,
				IsClippedToBounds = true,
				Padding = labelPreviousDay.Padding,
				BackgroundColor = labelPreviousDay.BackgroundColor,
				Label =
				{
					Text = string.Empty,
					TextColor = labelPreviousDay.Label.TextColor,
					FontSize = labelPreviousDay.Label.FontSize,
					FontAttributes = labelPreviousDay.Label.FontAttributes,
					HorizontalTextAlignment = TextAlignment.Start
				}
			};
			labelNextDay.Label.VerticalOptions = LayoutOptions.CenterAndExpand;
			labelNextDay.IsVisible = false;
			// A tap is ignored when DoubleTapChecker.CheckDoubleTap returns false. Otherwise the
			// page reloads with the reply's PreviousDay or NextDay.
			labelPreviousDay.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(() =>
				{
					if (!DoubleTapChecker.CheckDoubleTap())
					{
						return;
					}

					ShowPreviousDay();
				}),
				NumberOfTapsRequired = 1
			});

			labelNextDay.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(() =>
				{
					if (!DoubleTapChecker.CheckDoubleTap())
					{
						return;
					}

					ShowNextDay();
				}),
				NumberOfTapsRequired = 1
			});
			// Nine rows addressed by the GeneralGrid constants. The work-time and expense list
			// rows start at an absolute height of 1 and are set to the computed list heights after
			// each load. The last row is 220 units of empty space labelled for the keyboard.
			generalGridLayoutScrollable = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = 0,
				ColumnSpacing = 0,
				RowSpacing = 0,
				BackgroundColor = Color.Transparent,
				IsClippedToBounds = true,
				ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}, //
				},
				RowDefinitions = new RowDefinitionCollection
				{
					new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}, // Header Warning
					new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}, // summaryProgressBar
					new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}, // travelTimeProgressBarGrid
					new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}, // summaryExpense
					new RowDefinition {Height = new GridLength(1, GridUnitType.Absolute)}, // List of Work Time
					new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}, // Add Event
					new RowDefinition {Height = new GridLength(1, GridUnitType.Absolute)}, // Expense List
					new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}, // Validation actions
					new RowDefinition {Height = new GridLength(220, GridUnitType.Absolute)} // Empty Zone for keyboard
				},
			};
			summaryProgressBarGrid = ReusableViewsObvaDex.CreateSummaryProgressBarGrid
				(ObvaDexManager.SummaryProgressBarHeight, ObvaDexManager.ProgressBarWidth, CurrentDesignStyleApp);
			travelTimeProgressBarGrid = ReusableViewsObvaDex.CreateTravelTimeProgressBarGrid
				(ObvaDexManager.SummaryProgressBarHeight, ObvaDexManager.ProgressBarWidth, CurrentDesignStyleApp, TravelTimeChanged);
		    // Adds 10 to the bottom margin and keeps the other sides from the reusable view.
		    travelTimeProgressBarGrid.Margin = new Thickness( travelTimeProgressBarGrid.Margin.Left,travelTimeProgressBarGrid.Margin.Top,travelTimeProgressBarGrid.Margin.Right,travelTimeProgressBarGrid.Margin.Bottom + 10 );
			summaryExpenseGrid = ReusableViewsObvaDex.CreateSummaryExpenseGrid(CurrentDesignStyleList);

			// Row height is fixed from the list design style plus RowHeightExtraHeight. Tapping a
			// row opens the event editor, and selection is cleared at once.
			listView = new ListViewDefault(CurrentDesignStyleList)
			{
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowHeight = (int) Math.Round(CurrentDesignStyleList.List.RowHeightPlatform + CurrentDesignStyleList.List.ItemPaddingPlatform.Top + CurrentDesignStyleList.List.ItemPaddingPlatform.Bottom) + RowHeightExtraHeight,
				ItemTemplate = new DataTemplate(typeof(TimeDurationListCell)),
			};
			listView.ItemTapped += ListViewItemTapped;
			listView.ItemSelected += ListViewItemSelected;

			addEventImageButton = new Image
			{
				HeightRequest = 50,
				WidthRequest = 50,
				Margin = marginTitlePicture,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Aspect = Aspect.AspectFit,
				Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(0),
				IsVisible = false
			};
			TapGestureRecognizer tgrAddEvent = new TapGestureRecognizer();
			tgrAddEvent.Tapped += async (object sender, EventArgs args) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
				{
					return;
				}

				// Child pages read the day, the validation mode and the loaded day from the
				// ObvaDexManager singleton, so these are written before the editor is pushed. A
				// SelectedEvent of null means a new entry.
				ObvaDexManager.Instance().SelectedDayIndex = selectedDay;
				ObvaDexManager.Instance().SelectedMonthIndex = selectedMonth;
				ObvaDexManager.Instance().SelectedYearIndex = selectedYear;
				ObvaDexManager.Instance().ByDayValidationBySup = byDayValidationBySup;
				ObvaDexManager.Instance().ByDayValidationByPm = byDayValidationByPm;
				ObvaDexManager.Instance().EventsByDay = eventsByDay;
				ObvaDexManager.Instance().SelectedEvent = null;
				ObvaDexManager.Instance().LayoutFullHeight = Content.Height;
				// GetDataContentPageElementFromTagName(...).Element is dereferenced directly, so
				// the content must define the "obvadex.event_detail" tag.
				Page page = PageManager.CreatePageElement(null, PageType.Normal, DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.event_detail", false).Element, null, true, false, PageAnimationType.SlideFromRight);
				await NavigationState.NavigationPage.Navigation.PushAsync(page);
			};
			addEventImageButton.GestureRecognizers.Add(tgrAddEvent);

			StackLayoutDefault timerStartStackLayout = new StackLayoutDefault()
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start,
				Spacing = 10
			};

			timeclockStartImageButton = new Image
			{
				HeightRequest = 50,
				WidthRequest = 50,
				Margin = marginTitlePicture,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Start,
				Aspect = Aspect.AspectFit,
				Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(40),
				IsVisible = false
			};
			TapGestureRecognizer tgrTimeClockStart = new TapGestureRecognizer();
			tgrTimeClockStart.Tapped += (object sender, EventArgs args) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
				{
					return;
				}

				Device.BeginInvokeOnMainThread(async () =>
				{
					// The scanner needs camera permission, and nothing happens without it. The
					// scan sound comes from the first grandchild under the second child element
					// when it has audio. The scanner page itself is built from the first child
					// element.
					if (await TelmerixHelper.CheckPermissions(new List<BasePlatformPermission> {new Camera()}, null))
					{
						BarecodeReaderElement.LastScan = null;
						BarecodeReaderElement.AudioScan = null;
						if (contentElement.Childs.Count() >= 2 &&
						    contentElement.Childs[1].Childs.Count() >= 1 &&
						    !string.IsNullOrEmpty(contentElement.Childs[1].Childs[0].Audio))
						{
							BarecodeReaderElement.AudioScan = contentElement.Childs[1].Childs[0];
						}

						// currentBarcodeScanType is set before the push, so that
						// PageActivatedAfterChildPop sends a start on return.
						if (contentElement.Childs.Count() >= 1)
						{
							currentBarcodeScanType = BarcodeScanType.ScanTimeClockStart;

							SimpleStackContent simpleStackContent = new SimpleStackContent(contentElement.Childs[0], false,
								PageAnimationType.Default);
							simpleStackContent.Title = UiHelper.FormatBarTitle(Title, CurrentDesignStyleApp);
							await NavigationState.NavigationPage.Navigation.PushAsync(simpleStackContent, false);
						}
					}
				});
			};
			timeclockStartImageButton.GestureRecognizers.Add(tgrTimeClockStart);
			timerStartStackLayout.Children.Add(timeclockStartImageButton);

			timerStartImageButton = new Image
			{
				HeightRequest = 50,
				WidthRequest = 50,
				Margin = marginTitlePicture,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Start,
				Aspect = Aspect.AspectFit,
				Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(38),
				IsVisible = false
			};
			TapGestureRecognizer tgrTimerStart = new TapGestureRecognizer();
			// Manual timer start sends a zero-length entry at the current local time with
			// TimerStart set. It reads response, so it needs a day to have loaded.
			tgrTimerStart.Tapped += (object sender, EventArgs args) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
				{
					return;
				}

				DateTime now = DateTime.Now;
				WorkTimeModifyRequest request = new WorkTimeModifyRequest
				{
					EmployeeUser = Settings.Account.Email,
					Year = selectedYear,
					Month = selectedMonth,
					Day = selectedDay,
					WorkTimeKind = 0,
					FromDate = now,
					ToDate = now,
					IsFullDay = false,
					Expenses = new List<ExpenseModifyContainer>(),
					SelectedDepartmentId = response.SelectedDepartmentId,
					TravelTimeInMinutes = 0,
					TimerStart = true,
					DeviceLocalTime = DateTime.Now,
					IsToday = response.IsToday
				};

				if (EmployeeContextObvaDex.EmployeeContextCurrentEmployee != -1)
				{
					request.TeamEmployees = new List<int>();
					request.TeamEmployees.Add(EmployeeContextObvaDex.EmployeeContextCurrentEmployee);
				}

				request.IsToday = response.IsToday;
				if (CrossConnectivity.Current.IsConnected)
				{
					Device.BeginInvokeOnMainThread(async () =>
					{
						var caller = new CallerWaiting(CallKind.ObvaDexWorkTimeModify,
							UiHelper.LanguageForApiCall,
							false, request);
						caller.NoRetry = true;
						caller.CallTimeout = 60;

						this.pageBase.ShowWaiting();
						await this.pageBase.EnqueueCaller(caller);
					});
				}
				else
				{
					Device.BeginInvokeOnMainThread(async () =>
					{
						await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation,
							GlobalResources.NetworkError,
							GlobalResources.Ok);
					});
				}
			};
			timerStartImageButton.GestureRecognizers.Add(tgrTimerStart);
			timerStartStackLayout.Children.Add(timerStartImageButton);

			copyDayImageButton = new Image
			{
				HeightRequest = 50,
				WidthRequest = 50,
				Margin = marginTitlePicture,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End,
				Aspect = Aspect.AspectFit,
				Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(30),
				IsVisible = false
			};

			timerStartTimeLabel = new LabelExtendedViewDefault(1, CurrentDesignStyleApp)
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 50,
				Margin = new Thickness(10, 0, 0, 0),
				IsClippedToBounds = true,
				Padding = 0,
				Label =
				{
					Text = String.Empty,
					FontSize = 15,
					HorizontalTextAlignment = TextAlignment.Start
				}
			};
			timerStartTimeLabel.Label.VerticalOptions = LayoutOptions.CenterAndExpand;
			timerStartTimeLabel.IsVisible = false;

			// Shows the elapsed hh:mm of the running timer. RefreshDisplayedTimer rewrites it
			// whenever the formatted value changes.
			timerDurationLabel = new LabelExtendedViewDefault(1, CurrentDesignStyleApp)
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 50,
				Margin = new Thickness(0, 0, 110, 0),
				IsClippedToBounds = true,
				Padding = 0,
				Label =
				{
					Text = String.Empty,
					FontSize = 30,
					FontAttributes = FontAttributes.Bold,
					HorizontalTextAlignment = TextAlignment.Start
				}
			};
			timerDurationLabel.Label.VerticalOptions = LayoutOptions.CenterAndExpand;
			timerDurationLabel.IsVisible = false;

			StackLayoutDefault timerStopStackLayout = new StackLayoutDefault()
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End,
				Spacing = 10
			};

			timeclockStopImageButton = new Image
			{
				HeightRequest = 50,
				WidthRequest = 50,
				Margin = marginTitlePicture,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Start,
				Aspect = Aspect.AspectFit,
				Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(40),
				IsVisible = false
			};
			TapGestureRecognizer tgrTimeClockStop = new TapGestureRecognizer();
			tgrTimeClockStop.Tapped += (object sender, EventArgs args) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
				{
					return;
				}

				Device.BeginInvokeOnMainThread(async () =>
				{
					if (await TelmerixHelper.CheckPermissions(new List<BasePlatformPermission> {new Camera()}, null))
					{
						BarecodeReaderElement.LastScan = null;
						BarecodeReaderElement.AudioScan = null;
						if (contentElement.Childs.Count() >= 2 &&
						    contentElement.Childs[1].Childs.Count() >= 1 &&
						    !string.IsNullOrEmpty(contentElement.Childs[1].Childs[0].Audio))
						{
							BarecodeReaderElement.AudioScan = contentElement.Childs[1].Childs[0];
						}

						if (contentElement.Childs.Count() >= 1)
						{
							currentBarcodeScanType = BarcodeScanType.ScanTimeClockStop;

							SimpleStackContent simpleStackContent = new SimpleStackContent(contentElement.Childs[0], false,
								PageAnimationType.Default);
							simpleStackContent.Title = UiHelper.FormatBarTitle(Title, CurrentDesignStyleApp);
							await NavigationState.NavigationPage.Navigation.PushAsync(simpleStackContent, false);
						}

					}
				});
			};
			timeclockStopImageButton.GestureRecognizers.Add(tgrTimeClockStop);
			timerStopStackLayout.Children.Add(timeclockStopImageButton);

			timerStopImageButton = new Image
			{
				HeightRequest = 50,
				WidthRequest = 50,
				Margin = marginTitlePicture,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Start,
				Aspect = Aspect.AspectFit,
				Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(39),
				IsVisible = false
			};
			TapGestureRecognizer tgrTimerStop = new TapGestureRecognizer();
			// Manual timer stop first asks what to do with the entry through
			// ConfirmedTimerStopAction. If the answer is Cancel, nothing is sent.
			tgrTimerStop.Tapped += async (object sender, EventArgs args) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
				{
					return;
				}

				// The duration and stop time are captured before the dialog is awaited, so ToDate
				// is the time of the tap. The duration includes the server offset
				// DeltaTimeInMilliseconds, but ToDate is plain device time.
				TimeSpan duration = this.TimerCurrentDuration();
				DateTime localPhoneTime = DateTime.Now;
				TimerStopAction timerStopAction = await this.ConfirmedTimerStopAction(duration);

				if (timerStopAction == TimerStopAction.Cancel)
				{
					return;
				}

				WorkTimeModifyRequest request = new WorkTimeModifyRequest()
				{
					ActionDelete = timerStopAction == TimerStopAction.Delete,
					EmployeeUser = Settings.Account.Email,
					WorkTimeId = response.WorkTimeInTimer.Id,
					Year = response.WorkTimeInTimer.FromDate.Year,
					Month = response.WorkTimeInTimer.FromDate.Month,
					Day = response.WorkTimeInTimer.FromDate.Day,
					WorkTimeKind = response.WorkTimeInTimer.WorkTimeKind,
					FromDate = response.WorkTimeInTimer.FromDate,
					ToDate = localPhoneTime,
					IsFullDay = false,
					Expenses = new List<ExpenseModifyContainer>(),
					SelectedDepartmentId = response.SelectedDepartmentId,
					TravelTimeInMinutes = (int) Math.Round(response.WorkTimeInTimer.TravelTime.TotalMinutes),
					SelectedProjectId = response.WorkTimeInTimer.SelectedProject?.Id,
					BonusDefinition = response.WorkTimeInTimer.BonusDefinition,
					TimerStop = true,
					TimerStopAction = (int) timerStopAction,
					DeviceLocalTime = DateTime.Now,
					IsToday = response.IsToday
				};

				if (EmployeeContextObvaDex.EmployeeContextCurrentEmployee != -1)
				{
					request.TeamEmployees = new List<int>();
					request.TeamEmployees.Add(EmployeeContextObvaDex.EmployeeContextCurrentEmployee);
				}

				request.IsToday = response.IsToday;
				if (CrossConnectivity.Current.IsConnected)
				{
					Device.BeginInvokeOnMainThread(async () =>
					{
						var caller = new CallerWaiting(CallKind.ObvaDexWorkTimeModify,
							UiHelper.LanguageForApiCall,
							false, request);
						caller.NoRetry = true;
						caller.CallTimeout = 60;

						this.pageBase.ShowWaiting();
						await this.pageBase.EnqueueCaller(caller);
					});
				}
				else
				{
					Device.BeginInvokeOnMainThread(async () =>
					{
						await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation,
							GlobalResources.NetworkError,
							GlobalResources.Ok);
					});
				}
			};
			timerStopImageButton.GestureRecognizers.Add(tgrTimerStop);
			timerStopStackLayout.Children.Add(timerStopImageButton);

			// Opens the running timer in the event editor through TimerEditTapExecute.
			timerEditImageButton = new Image
			{
				HeightRequest = 50,
				WidthRequest = 50,
				Margin = marginTitlePicture,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Start,
				Aspect = Aspect.AspectFit,
				Source = ObvaDexManager.GetImageSourceFromPicturePageIndex(41),
				IsVisible = false
			};
			TapGestureRecognizer tgrTimerEdit = new TapGestureRecognizer();
			tgrTimerEdit.Tapped += async (object sender, EventArgs args) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
				{
					return;
				}

				await this.TimerEditTapExecute();
			};
			timerEditImageButton.GestureRecognizers.Add(tgrTimerEdit);
			timerStopStackLayout.Children.Add(timerEditImageButton);

			// The copy overlay is built once and only toggled visible. Its source date was preset
			// by the last day reply that allowed copying.
			copyDefinitionView = PrepareCopyDefinitionView();
			TapGestureRecognizer tgrCopyActivation = new TapGestureRecognizer();
			tgrCopyActivation.Tapped += (object sender, EventArgs args) =>
			{
				copyDefinitionView.IsVisible = true;
			};
			copyDayImageButton.GestureRecognizers.Add(tgrCopyActivation);

			generalGridLayoutScrollable.Children.Add(summaryProgressBarGrid, 0, GeneralGridSummaryProgressGridRow);
			generalGridLayoutScrollable.Children.Add(travelTimeProgressBarGrid, 0, GeneralGridSummaryTravelTimeGridRow);
			generalGridLayoutScrollable.Children.Add(summaryExpenseGrid, 0, GeneralGridSummaryExpenseGridRow);
			generalGridLayoutScrollable.Children.Add(listView, 0, GeneralGridWorkTimeListGridRow);
			// Row 5 holds overlapping views: the start stack on the left, the stop stack and the
			// copy button on the right, the add button in the centre, plus the timer labels.
			// RefreshRunningTimer and CallResultOk show only the set that fits the timer state.
			generalGridLayoutScrollable.Children.Add(timerStartStackLayout, 0, GeneralGridAddEventGridRow);
			generalGridLayoutScrollable.Children.Add(timerStopStackLayout, 0, GeneralGridAddEventGridRow);
			generalGridLayoutScrollable.Children.Add(addEventImageButton, 0, GeneralGridAddEventGridRow);
			generalGridLayoutScrollable.Children.Add(copyDayImageButton, 0, GeneralGridAddEventGridRow);
			generalGridLayoutScrollable.Children.Add(timerStartTimeLabel, 0, GeneralGridAddEventGridRow);
			generalGridLayoutScrollable.Children.Add(timerDurationLabel, 0, GeneralGridAddEventGridRow);

			// The validation block exists only in validator mode, which is fixed for the page's
			// lifetime. Otherwise these fields stay null, and they are used only from their own
			// buttons or behind the same flags.
			if (byDayValidationBySup || byDayValidationByPm)
			{
				validationGridLayout = new Grid
				{
					VerticalOptions = LayoutOptions.Start,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = CurrentDesignStyleApp.PaddingPlatform,
					ColumnSpacing = 0,
					RowSpacing = 0,
					BackgroundColor = Color.Transparent,
					IsClippedToBounds = true,
					Margin = new Thickness(0, 20, 0, 0),
					ColumnDefinitions = new ColumnDefinitionCollection
					{
						new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}, //
						new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}, //
					},
					RowDefinitions = new RowDefinitionCollection
					{
						new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}, // Remark
						new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}, // Buttons
					},
				};
				validationRemarkEditor = new Editor
				{
					HeightRequest = 100,
					FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
					TextColor = DesignStyleHelper.ConvertFromHex(CurrentDesignStyleList.List.ItemTitleTextColor),
					Placeholder = SpecificResourcesAccessor.GetString("remarkValidationPlaceHolder"),
					BackgroundColor = Color.FromRgba(0.5, 0.5, 0.5, 0.2)
				};
				validationReject = new ButtonViewDefault(CurrentDesignStyleApp)
				{
					Margin = 5,
					Button =
					{
						Text = SpecificResourcesAccessor.GetString("reject"),
						TextColor = btnTextColor,
						BackgroundColor = btnBackgroundColor,
						FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Xamarin.Forms.Button)),
					}
				};
				// Action 2 rejects and action 1 accepts. SendValidatedEvent passes the number
				// through as ValidationAction.
				validationReject.Button.Clicked += (object sender, EventArgs e) =>
				{
					if (!DoubleTapChecker.CheckDoubleTap())
					{
						return;
					}

					SendValidatedEvent(2);
				};
				validationAccept = new ButtonViewDefault(CurrentDesignStyleApp)
				{
					Margin = 5,
					Button =
					{
						Text = SpecificResourcesAccessor.GetString("validate"),
						TextColor = btnTextColor,
						BackgroundColor = btnBackgroundColor,
						FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Xamarin.Forms.Button)),
					}
				};
				validationAccept.Button.Clicked += (object sender, EventArgs e) =>
				{
					if (!DoubleTapChecker.CheckDoubleTap())
					{
						return;
					}

					SendValidatedEvent(1);
				};
				// The remark spans both columns of row 0, and reject and accept each take one
				// column of row 1.
				validationGridLayout.Children.Add(validationRemarkEditor, 0, 2, 0, 1);
				validationGridLayout.Children.Add(validationReject, 0, 1, 1, 2);
				validationGridLayout.Children.Add(validationAccept, 1, 2, 1, 2);
				generalGridLayoutScrollable.Children.Add(validationGridLayout, 0, GeneralGridValidationGridRow);
			}

			// Header warning banner, hidden until a reply sets DisplayHeaderWarning with a
			// message. Tapping it opens the page named by DisplayHeaderPageTagLink when one is
			// given.
			headerWarningGridLayout = new Grid
			{
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = CurrentDesignStyleApp.PaddingPlatform,
				ColumnSpacing = 0,
				RowSpacing = 0,
				BackgroundColor = Color.Transparent,
				IsClippedToBounds = true,
				ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}, //
				},
				RowDefinitions = new RowDefinitionCollection
				{
					new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}, // Header warning label
				}
			};
			headerWarningGridLayout.IsVisible = false;
			headerWarningLabel = new LabelExtendedViewDefault(99, CurrentDesignStyleApp)
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				BackgroundColor = DesignStyleHelper.ConvertFromHex(CurrentDesignStyleApp.Button.BackgroundColor),
				IsClippedToBounds = true,
				Padding = 20,
				Label =
				{
					BackgroundColor = Color.Transparent,
					TextColor = DesignStyleHelper.ConvertFromHex(CurrentDesignStyleApp.Button.TextColor),
					HorizontalTextAlignment = TextAlignment.Start,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start,
					LineBreakMode = LineBreakMode.WordWrap,
					FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label))
				}
			};
			TapGestureRecognizer tgrHeaderWarning = new TapGestureRecognizer();
			tgrHeaderWarning.Tapped += async (object sender, EventArgs args) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
				{
					return;
				}

				if (response.DisplayHeaderWarning && !string.IsNullOrEmpty(response.DisplayHeaderPageTagLink))
				{
					Page page = PageManager.CreatePageElement(null, PageType.Normal, DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, response.DisplayHeaderPageTagLink, false).Element, null,
						true, false, PageAnimationType.SlideFromRight);
					await NavigationState.NavigationPage.Navigation.PushAsync(page);
				}
			};
			headerWarningGridLayout.GestureRecognizers.Add(tgrHeaderWarning);
			headerWarningGridLayout.Children.Add(headerWarningLabel, 0, 0);
			generalGridLayoutScrollable.Children.Add(headerWarningGridLayout, 0, GeneralGridHeaderWarningGridRow);

			// Rejection notice in the outer grid's top row, outside the scroll view. The
			// revalidate button is a separate floating overlay.
			rejectActionGridLayout = new Grid
			{
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = CurrentDesignStyleApp.PaddingPlatform,
				ColumnSpacing = 0,
				RowSpacing = 0,
				BackgroundColor = Color.Transparent,
				IsClippedToBounds = true,
				ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}, //
				},
				RowDefinitions = new RowDefinitionCollection
				{
					new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}, // Validation remark
				}
			};
			rejectActionGridLayout.IsVisible = false;
			rejectValidationRemarkLabel = new LabelExtendedViewDefault(10, CurrentDesignStyleApp)
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				BackgroundColor = DesignStyleHelper.ConvertFromHex(CurrentDesignStyleApp.Button.BackgroundColor),
				IsClippedToBounds = true,
				Padding = 10,
				Margin = 0,
				Label =
				{
					BackgroundColor = Color.Transparent,
					TextColor = DesignStyleHelper.ConvertFromHex(CurrentDesignStyleApp.Button.TextColor),
					HorizontalTextAlignment = TextAlignment.Start,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start,
					LineBreakMode = LineBreakMode.WordWrap,
					FontSize = DesignStyleHelper.TextSizePlatform("Default", typeof(Label))
				}
			};
			rejectActionGridLayout.Children.Add(rejectValidationRemarkLabel, 0, 0);

			rejectActionRevalidate = new ButtonViewDefault(CurrentDesignStyleApp)
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.End,
				Margin = new Thickness(0, 0, 0, 90),
				IsClippedToBounds = true,
				Button =
				{
					Text = SpecificResourcesAccessor.GetString("revalidate"),
					TextColor = btnTextColor,
					BackgroundColor = btnBackgroundColor.MultiplyAlpha(0.9),
					FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
					Padding = new Thickness (10,5)
				},
				IsVisible = false
			};
			rejectActionRevalidate.Button.Clicked += (object sender, EventArgs e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
				{
					return;
				}

				SendReValidatedEvent();
			};
			generalGridLayout.Children.Add(rejectActionGridLayout, 0, 0);

			// The overlays are added after the scroll view, so they draw above it. Each spans
			// column 0 and both rows (left 0, right 1, top 0, bottom 2).
			var mainScrollView = new ScrollView {HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Fill, Content = generalGridLayoutScrollable};
			generalGridLayout.Children.Add(mainScrollView, 0, 1);
			generalGridLayout.Children.Add(labelPreviousDay, 0, 1, 0, 2);
			generalGridLayout.Children.Add(labelNextDay, 0, 1, 0, 2);
			generalGridLayout.Children.Add(employeeContextActionView, 0, 1, 0, 2);
			generalGridLayout.Children.Add(rejectActionRevalidate, 0, 1, 0, 2);
			if (Device.RuntimePlatform == Device.Android)
			{
				generalGridLayout.Children.Add(calendarDatePicker, 0, 1, 0, 2);
			}
			generalGridLayout.Children.Add(copyDefinitionView, 0, 1, 0, 2);

			// Built here because employeeContextObvaDex is created in the constructor just before
			// BuildLayout is called.
			contextPickerView = employeeContextObvaDex.ContextPickerView();
			return generalGridLayout;
		}

		/// <summary>
		/// Closes the popup asynchronously and reads the chosen date at once. It then applies the
		/// date according to datePickerTarget and resets the target to None.
		/// </summary>
		private void PickerDatePopupOkClicked(object sender, EventArgs e)
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				popupDisplayed = false;
				await NavigationState.NavigationPage.Navigation.PopPopupAsync(true);
			});

			DateTime? currentDate = pickerDatePopup.GetCurrentDate();
			if (datePickerTarget == DatePickerTarget.CalendarNavigate)
			{
				if (currentDate.HasValue)
				{
					// Picking the day already shown does nothing. Any other day is loaded through
					// the fixDate argument.
					if (currentDate.Value.Date != new DateTime(selectedYear, selectedMonth, selectedDay).Date)
					{
						UpdateAllContent(null, false, false, currentDate.Value.Date);
					}
				}
			}
			else if (datePickerTarget == DatePickerTarget.CopyDate && currentDate.HasValue)
			{
				// On non-Android platforms, the copy-from date is kept in copyDateEntryValue, and
				// the entry shows it as dd.MM.yyyy in invariant culture.
				copyDateEntryValue = currentDate.Value;
				copyDateEntry.Entry.Text = currentDate.Value.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
				copyDateEntry.Entry.Unfocus();
			}
			datePickerTarget = DatePickerTarget.None;
		}

		/// <summary>
		/// The target is saved before it is reset, so that the copy entry can still be unfocused
		/// after the popup closes.
		/// </summary>
		private void PickerDatePopupCancelClicked(object sender, EventArgs e)
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				DatePickerTarget previousTarget = datePickerTarget;
				popupDisplayed = false;
				datePickerTarget = DatePickerTarget.None;
				await NavigationState.NavigationPage.Navigation.PopPopupAsync(true);
				if (previousTarget == DatePickerTarget.CopyDate)
				{
					copyDateEntry.Entry.Unfocus();
				}
			});
		}

		/// <summary>
		/// Opens the running work time in the editor. The date written to the manager is the
		/// timer's start date, which can differ from the day shown. IsTimerRunning is set on the
		/// container handed over as SelectedEvent.
		/// </summary>
		private async Task TimerEditTapExecute()
		{
			ObvaDexManager.Instance().SelectedDayIndex = response.WorkTimeInTimer.FromDate.Day;
			ObvaDexManager.Instance().SelectedMonthIndex = response.WorkTimeInTimer.FromDate.Month;
			ObvaDexManager.Instance().SelectedYearIndex = response.WorkTimeInTimer.FromDate.Year;
			ObvaDexManager.Instance().ByDayValidationBySup = byDayValidationBySup;
			ObvaDexManager.Instance().ByDayValidationByPm = byDayValidationByPm;
			ObvaDexManager.Instance().EventsByDay = eventsByDay;
			ObvaDexManager.Instance().SelectedEvent = response.WorkTimeInTimer;
			ObvaDexManager.Instance().LayoutFullHeight = Content.Height;
			response.WorkTimeInTimer.IsTimerRunning = true;
			Page page = PageManager.CreatePageElement(null, PageType.Normal,
				DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.event_detail", false).Element,
				null, true, false,
				PageAnimationType.SlideFromRight);
			await NavigationState.NavigationPage.Navigation.PushAsync(page);
		}


		/// <summary>
		/// Android calendar navigation: choosing a different day loads it through fixDate.
		/// </summary>
		private void CalendarDatePicker_DateSelected(object sender, DateChangedEventArgs e)
		{
			if (e.NewDate.Date != new DateTime(selectedYear, selectedMonth, selectedDay).Date)
			{
				UpdateAllContent(null, false, false, e.NewDate.Date);
			}
		}

		/// <summary>
		/// Builds the copy-day overlay. It is a white panel with the info label, a source-date
		/// field and Cancel/Copy buttons, framed by a 1-unit border in the button color. It sits on
		/// a full-size translucent backdrop that starts hidden.
		/// </summary>
		private View PrepareCopyDefinitionView()
		{
			StackLayoutDefault copyDefinitionViewStackLayout = new StackLayoutDefault()
			{
				BackgroundColor = Color.White,
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Fill,
				Padding = 15
			};

			StackLayoutDefault buttonStackLayout = new StackLayoutDefault()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 10
			};

			copyLabelInfo = new LabelViewDefault(CurrentDesignStyleApp)
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
				Label =
				{
					Text = string.Empty,
					FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
					FontAttributes = FontAttributes.None,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalOptions = LayoutOptions.Start
				}
			};
			copyDefinitionViewStackLayout.Children.Add(copyLabelInfo);

			// Android takes the source date from a native DatePicker that uses the current
			// language's short date pattern. Other platforms use a text entry that opens the
			// shared popup when focused.
			if (Device.RuntimePlatform == Device.Android)
			{
				copyDatePicker = new DatePickerExtended()
				{
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Start,
					Margin = new Thickness(0, 10),
					Format = Languages.CultureForLanguage(Settings.CurrentLanguage).DateTimeFormat.ShortDatePattern
				};
				copyDefinitionViewStackLayout.Children.Add(copyDatePicker);
			}
			else
			{
				copyDateEntry = new EntryViewDefault(CurrentDesignStyleApp)
				{
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Start,
					Margin = new Thickness(0, 10),
				};
				copyDateEntry.Entry.WidthRequest = 130;
				copyDefinitionViewStackLayout.Children.Add(copyDateEntry);
				copyDateEntry.Entry.Focused -= CopyDateEntry_Focused;
				copyDateEntry.Entry.Focused += CopyDateEntry_Focused;
			}

			var btnTextColor = DesignStyleHelper.ConvertFromHex(CurrentDesignStyleApp.Button.TextColor);
			var btnBackgroundColor = DesignStyleHelper.ConvertFromHex(CurrentDesignStyleApp.Button.BackgroundColor);

			ButtonViewDefault cancelButton = new ButtonViewDefault(CurrentDesignStyleApp)
			{
				Margin = 5,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Button =
				{
					Text = GlobalResources.Cancel,
					TextColor = btnTextColor,
					BackgroundColor = btnBackgroundColor,
					FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Xamarin.Forms.Button)),
				}
			};
			cancelButton.Button.Clicked += (object sender, EventArgs e) =>
			{
				copyDefinitionView.IsVisible = false;
			};
			buttonStackLayout.Children.Add(cancelButton);

			ButtonViewDefault copyButton = new ButtonViewDefault(CurrentDesignStyleApp)
			{
				Margin = 5,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Button =
				{
					Text = GlobalResources.Copy,
					TextColor = btnTextColor,
					BackgroundColor = btnBackgroundColor,
					FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Xamarin.Forms.Button)),
				}
			};
			// Copy sends the chosen source date and the day shown as the target. The reply is
			// handled like a day load, because ObvaDexCopyDay shares that branch in CallResultOk.
			copyButton.Button.Clicked += (object sender, EventArgs e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
				{
					return;
				}

				// SelectedDepartmentId is null before any day has loaded. A ContextEmployeeId of
				// -1 copies into the user's own day.
				WorkTimeCopyDayRequest request = new WorkTimeCopyDayRequest()
				{
					EmployeeUser = Settings.Account.Email,
					SelectedDepartmentId = eventsByDay?.SelectedDepartmentId,
					CopyFromDate = Device.RuntimePlatform == Device.Android ? copyDatePicker.Date : copyDateEntryValue,
					CopyToDate = new DateTime(selectedYear, selectedMonth, selectedDay),
					ContextEmployeeId = EmployeeContextObvaDex.EmployeeContextCurrentEmployee
				};
				var caller = new CallerWaiting(CallKind.ObvaDexCopyDay,
					UiHelper.LanguageForApiCall,
					false, request);

				pageBase.ShowWaiting();
				pageBase.EnqueueCaller(caller);

				copyDefinitionView.IsVisible = false;
			};
			buttonStackLayout.Children.Add(copyButton);

			copyDefinitionViewStackLayout.Children.Add(buttonStackLayout);

			ContentView copyDefinitionViewContent = new ContentView()
			{
				BackgroundColor = btnBackgroundColor,
				Content = copyDefinitionViewStackLayout,
				Padding = 1,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(20, 0),
			};

			// The backdrop fills the page, so the overlay covers the content while it is open.
			// Cancel, Copy or the back button hide it.
			ContentView subParentCopyDefinitionView = new ContentView()
			{
				Content = copyDefinitionViewContent,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.FromHex("#C0808080"),
				IsVisible = false
			};

			return subParentCopyDefinitionView;
		}

		/// <summary>
		/// Focusing the copy-from entry opens the shared date popup instead of a keyboard. The
		/// popup is preset to the current copy value and targets CopyDate.
		/// </summary>
		private void CopyDateEntry_Focused(object sender, FocusEventArgs e)
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				datePickerTarget = DatePickerTarget.CopyDate;
				pickerDatePopup.DefineCurrentDate(copyDateEntryValue);
				var pickDatePopup = new PopupPage {IsAnimationEnabled = false, HasSystemPadding = true};
				pickDatePopup.Content = pickerDatePopupView;
				popupDisplayed = true;
				await NavigationState.NavigationPage.Navigation.PushPopupAsync(pickDatePopup, false);
			});
		}

		/// <summary>
		/// Previous and next rely on eventsByDay.PreviousDay and NextDay. Before any day has
		/// loaded, they reload the current day instead.
		/// </summary>
		private void ShowPreviousDay()
		{
			UpdateAllContent(null, true, false, null);
		}

		private void ShowNextDay()
		{
			UpdateAllContent(null, false, true, null);
		}

		/// <summary>
		/// Sends a day validation for every item still pending: work times whose ValidationState is
		/// EnAttente, and pending expenses with an ExpenseId from both the day-level list and each
		/// work time's own list. Offline, it only shows the network error.
		/// </summary>
		private void SendValidatedEvent(int action)
		{
			if (CrossConnectivity.Current.IsConnected)
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					List<int> expenseWorkTimeItems = response.Expenses
						.Where(e => e.ValidationState == (int) ValidationState.EnAttente && e.ExpenseId != null)
						.Select(e => e.ExpenseId.Value).ToList();
					foreach (WorkTimeItemContainer workTimeItem in response.WorkTimeItems)
					{
						expenseWorkTimeItems.AddRange(workTimeItem.Expenses
							.Where(e => e.ValidationState == (int) ValidationState.EnAttente && e.ExpenseId != null)
							.Select(e => e.ExpenseId.Value));
					}

					// The date comes from response, not from the selected fields. After a load
					// they match, because CallResultOk copies the reply date into those fields.
					ValidationDayChangeRequest request = new ValidationDayChangeRequest()
					{
						ValidatorUser = Settings.Account.Email,
						EmployeeId = selectedEmployeeId,
						ValidationProjectId = selectedProjectId,
						Year = response.Year,
						Month = response.Month,
						Day = response.Day,
						ValidationWorkTimeItems = response.WorkTimeItems
							.Where( wt => wt.ValidationState == (int) ValidationState.EnAttente )
							.Select(wt => wt.Id).ToList(),
						ValidationExpenseItems = expenseWorkTimeItems,
						ValidationForSup = byDayValidationBySup,
						ValidationForPm = byDayValidationByPm,
						ValidationAction = action,
						ValidationRemark = validationRemarkEditor.Text
					};
					var caller = new CallerWaiting(CallKind.ObvaDexValidationDay,
						UiHelper.LanguageForApiCall,
						false, request);

					this.pageBase.ShowWaiting();
					await this.pageBase.EnqueueCaller(caller);
				});
			}
			else
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation,
						GlobalResources.NetworkError,
						GlobalResources.Ok);
				});
			}
		}
		/// <summary>
		/// Asks the server to put a rejected day up for validation again. On success, the rejection
		/// notice and the revalidate button are hidden.
		/// </summary>
		private void SendReValidatedEvent()
		{
			if (CrossConnectivity.Current.IsConnected)
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					var request = new ValidationAgainRequest()
					{
						EmployeeUser = Settings.Account.Email,
						Year = response.Year,
						Month = response.Month,
						Day = response.Day,
						ContextEmployeeId = EmployeeContextObvaDex.EmployeeContextCurrentEmployee
					};
					var caller = new CallerWaiting(CallKind.ObvaDexValidationAgain,
						UiHelper.LanguageForApiCall,
						false, request);

					this.pageBase.ShowWaiting();
					await this.pageBase.EnqueueCaller(caller);
				});
			}
			else
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation,
						GlobalResources.NetworkError,
						GlobalResources.Ok);
				});
			}
		}

		/// <summary>
		/// Async void because it is an event handler. A tap is ignored when CheckDoubleTap returns
		/// false.
		/// </summary>
		private async void ListViewItemTapped(object sender, ItemTappedEventArgs args)
		{
			if (!DoubleTapChecker.CheckDoubleTap())
			{
				return;
			}

			await ListViewItemTappedForCell(args.Item as DisplayListCellContainerForList);
		}

		/// <summary>
		/// Finds the work time behind the tapped cell by WorkItemId in eventsByDay. A cell with no
		/// matching work time does nothing.
		/// </summary>
		private async Task ListViewItemTappedForCell(DisplayListCellContainerForList displayListCellContainerForList)
		{
			if (displayListCellContainerForList != null)
			{
				WorkTimeItemContainer container = eventsByDay.WorkTimeItems.ToList().Where(x => x.Id == displayListCellContainerForList.Container.WorkItemId).FirstOrDefault();
				if (container != null)
				{
					ObvaDexManager.Instance().SelectedDayIndex = selectedDay;
					ObvaDexManager.Instance().SelectedMonthIndex = selectedMonth;
					ObvaDexManager.Instance().SelectedYearIndex = selectedYear;
					ObvaDexManager.Instance().ByDayValidationBySup = byDayValidationBySup;
					ObvaDexManager.Instance().ByDayValidationByPm = byDayValidationByPm;
					ObvaDexManager.Instance().EventsByDay = eventsByDay;
					ObvaDexManager.Instance().SelectedEvent = container;
					ObvaDexManager.Instance().LayoutFullHeight = Content.Height;

					Page page = PageManager.CreatePageElement(null, PageType.Normal,
						DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.event_detail", false).Element,
						null, true, false,
						PageAnimationType.SlideFromRight);
					await NavigationState.NavigationPage.Navigation.PushAsync(page);
				}
			}
		}

		/// <summary>
		/// Builds a new expense ListView on every rebuild and removes the previous one from the
		/// grid. It re-subscribes to ExpenseCellEvent with remove-then-add, so this page keeps a
		/// single subscription.
		/// </summary>
		private void CreateAndAddExpenseListView()
		{
			ObvaDexManager.Instance().ExpenseCellEvent -= ExpenseCellEventReceived;
			ObvaDexManager.Instance().ExpenseCellEvent += ExpenseCellEventReceived;

			if (expenseListView != null)
			{
				expenseListView.ItemSelected -= ExpenseListViewItemSelected;
				generalGridLayoutScrollable.Children.Remove(expenseListView);
				expenseListView = null;
			}

			// Note On ne met pas de "cachedtemplate" sur le cell car c'est utiliser dans un scrollview
			expenseListView = new ListViewDefault(CurrentDesignStyleList,ListViewCachingStrategy.RetainElement)
			{
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HasUnevenRows = true,
				ItemTemplate = new DataTemplate(typeof(ExpenseListCell))
			};
			expenseListView.ItemSelected += ExpenseListViewItemSelected;
			expenseListView.ItemsSource = expenseList;
			generalGridLayoutScrollable.Children.Add(expenseListView, 0, GeneralGridExpenseListGridRow);


			// Height is estimated rather than measured: 61 per row plus 120 more for each row with
			// a remark. For three expenses with one remark, that is 3 × 61 + 1 × 120 = 303. The
			// grid row is set to the same value.
			int listHeight = expenseList.Count * 61 + expenseList.Count(e => e.WithRemark) * 120;
			expenseListView.HeightRequest = listHeight + (Device.RuntimePlatform == Device.Android ? ExpenseListCellAdjustmentAndroid * expenseList.Count : 0);
			generalGridLayoutScrollable.RowDefinitions[GeneralGridExpenseListGridRow].Height = expenseListView.HeightRequest;
		}

		/// <summary>
		/// Clears the selection at once so no row stays highlighted. Taps are handled by ItemTapped
		/// instead.
		/// </summary>
		private void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			listView.SelectedItem = null;
		}

		private void ExpenseListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			expenseListView.SelectedItem = null;
		}

		/// <summary>
		/// Runs only while the loaded day is flagged as today, and at most once per 60 seconds. The
		/// ObvaDexIsDateToday branch of CallResultOk may then move the page to the server's current
		/// day.
		/// </summary>
		private async Task CheckIsToday()
		{
			if (response != null && response.IsToday.HasValue && response.IsToday.Value)
			{
				if (lastIsTodayCall == null || (DateTime.Now - lastIsTodayCall.Value).TotalSeconds > 60)
				{
					lastIsTodayCall = DateTime.Now;
					var request = new IsDateTodayRequest()
					{
						EmployeeUser = Settings.Account.Email,
						Year = selectedYear,
						Month = selectedMonth,
						Day = selectedDay
					};
					var caller = new CallerWaiting(CallKind.ObvaDexIsDateToday,
						UiHelper.LanguageForApiCall,
						false, request);

					pageBase.ShowWaiting();
					await pageBase.EnqueueCaller(caller);
				}
			}
		}

		private void UpdateAllContent(int? selectedDepartment, bool previousDay, bool nextDay, DateTime? fixDate)
		{
			// Interlocked.Exchange lets only one day load run at a time. Any call made while
			// byDayInCall is 1 is dropped, not queued. The flag is reset to 0 only in CallResultOk
			// (when the department prompt is skipped, after a department is chosen, or when the
			// reply is empty or carries a warning or an error) and in
			// CallInvalidResult. A day load that ends any other way leaves further loads blocked.
			if (Interlocked.Exchange(ref byDayInCall, 1) == 1)
			{
				return;
			}

			Device.BeginInvokeOnMainThread(async () =>
			{
				if (isDestroyed)
				{
					return;
				}

				// The department comes from the explicit argument, else from the last loaded day,
				// else it is null. The employee context is sent only outside validator mode.
				// Validators send -1 and the employee id instead.
				WorkTimeByDayRequest request = new WorkTimeByDayRequest()
				{
					EmployeeUser = Settings.Account.Email,
					Year = selectedYear,
					Month = selectedMonth,
					Day = selectedDay,
					SelectedDepartmentId = selectedDepartment != null ? (int)selectedDepartment : eventsByDay?.SelectedDepartmentId,
					ValidationForSup = byDayValidationBySup,
					ValidationForPm = byDayValidationByPm,
					ContextEmployeeId = !byDayValidationBySup && !byDayValidationByPm ? EmployeeContextObvaDex.EmployeeContextCurrentEmployee : -1
				};

				// Previous, next and fixDate apply only once a day has loaded. They are checked in
				// that order, so previousDay wins if more than one is given.
				if (eventsByDay != null)
				{
					if (previousDay)
					{
						request.Year = eventsByDay.PreviousDay.Year;
						request.Month = eventsByDay.PreviousDay.Month;
						request.Day = eventsByDay.PreviousDay.Day;
					}
					else if (nextDay)
					{
						request.Year = eventsByDay.NextDay.Year;
						request.Month = eventsByDay.NextDay.Month;
						request.Day = eventsByDay.NextDay.Day;
					}
					else if (fixDate.HasValue)
					{
						request.Year = fixDate.Value.Year;
						request.Month = fixDate.Value.Month;
						request.Day = fixDate.Value.Day;
					}
				}

				// ValidationForSup and ValidationForPm were set from plain bools above, so .Value
				// always has a value here.
				if (request.ValidationForSup.Value || request.ValidationForPm.Value)
				{
					request.ValidationEmployeeId = selectedEmployeeId;
				}

				if (request.ValidationForPm.Value)
				{
					request.ValidationProjectId = selectedProjectId;
				}


				var caller = new CallerWaiting(CallKind.ObvaDexWorkTimeByDay,
					UiHelper.LanguageForApiCall,
					false, request);

				pageBase.ShowWaiting();
				await pageBase.EnqueueCaller(caller);
			});
		}

		/// <summary>
		/// Returns the elapsed time of the running timer against server-adjusted now, clamped to
		/// 0..23:59. With FromDate at 08:00, a device time of 10:30 and a delta of 60000 ms, the
		/// result is 02:31. A timer started over a day ago gives 23:59, and no timer gives zero.
		/// </summary>
		private TimeSpan TimerCurrentDuration()
		{
			TimeSpan duration = new TimeSpan();

			if (response != null && response.WorkTimeInTimer != null)
			{
				duration = DateTime.Now.AddMilliseconds(DeltaTimeInMilliseconds) - response.WorkTimeInTimer.FromDate;
				if (duration < new TimeSpan())
				{
					duration = new TimeSpan();
				}
				else if (duration > new TimeSpan(23, 59, 0))
				{
					duration = new TimeSpan(23, 59, 0);
				}
			}

			return duration;
		}

		/// <summary>
		/// Sets the timer widgets after a day load. With a running timer, it shows the start time
		/// and a duration from the reply's ServerTime, clamped as in TimerCurrentDuration. It also
		/// clears lastSynchronization so the next tick syncs the clock. Without a timer, it shows
		/// the create and start buttons the reply allows.
		/// </summary>
		private void RefreshRunningTimer()
		{
			if (response != null && response.WorkTimeInTimer != null)
			{
				lastSynchronization = null;

				timerStartTimeLabel.Label.Text = response.WorkTimeInTimer.FromDate.ToString("HH:mm");
				timerStartTimeLabel.IsVisible = true;

				TimeSpan duration = response.ServerTime - response.WorkTimeInTimer.FromDate;
				if (duration < new TimeSpan())
				{
					duration = new TimeSpan();
				}
				else if (duration > new TimeSpan(23, 59, 0))
				{
					duration = new TimeSpan(23, 59, 0);
				}
				timerDurationLabel.Label.Text = duration.ToString("hh\\:mm");
				timerDurationLabel.IsVisible = true;

				addEventImageButton.IsVisible = false;
				copyDayImageButton.IsVisible = false;

				timeclockStartImageButton.IsVisible = false;
				timerStartImageButton.IsVisible = false;

				// A time-clock stop needs TimeClockActive, and a tap stop needs the hourly timer
				// or a manual stop to be allowed. Edit is shown whenever a timer runs.
				timeclockStopImageButton.IsVisible = response.TimeClockActive;
				timerStopImageButton.IsVisible = response.HourlyTimerActive || response.TimeClockManualStopAllowed;
				timerEditImageButton.IsVisible = true;
			}
			else
			{
				timerStartTimeLabel.IsVisible = false;
				timerDurationLabel.IsVisible = false;

				// The start buttons stay hidden once the day is verified and locked.
				addEventImageButton.IsVisible = response.CanCreateNewWorkTime || response.CanCreateAbsence;
				copyDayImageButton.IsVisible = response.CanCopy;

				timeclockStartImageButton.IsVisible = !response.IsVerifiedAndLocked && response.TimeClockActive;
				timerStartImageButton.IsVisible = !response.IsVerifiedAndLocked && (response.HourlyTimerActive || response.TimeClockManualStartAllowed);

				timeclockStopImageButton.IsVisible = false;
				timerStopImageButton.IsVisible = false;
				timerEditImageButton.IsVisible = false;
			}
		}

		/// <summary>
		/// Called once per second by the page timer. It redraws the duration only when its hh:mm
		/// text changes and watches for jumps in the device clock. It starts a server time sync
		/// when none has succeeded yet or the last one is older than SynchronizationInSeconds.
		/// </summary>
		private void RefreshDisplayedTimer()
		{
			WorkTimeByDayResponse lastResponse = response;
			if (lastResponse != null && response.WorkTimeInTimer != null)
			{
				bool refreshDurationOnlyLastCallNear = false;
				if (refreshDisplayTimerLastExecution != null)
				{
					refreshDurationOnlyLastCallNear = (DateTime.Now - refreshDisplayTimerLastExecution.Value).TotalSeconds < 5;
				}

				TimeSpan duration = this.TimerCurrentDuration();
				// Formatted text is compared, so a change of seconds alone causes no UI update.
				// lastDurationDisplayed is written on the main thread after the label.
				if (lastDurationDisplayed == null || lastDurationDisplayed.Value.ToString("hh\\:mm") != duration.ToString("hh\\:mm"))
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						if (timerDurationLabel != null)
						{
							timerDurationLabel.Label.Text = duration.ToString("hh\\:mm");
							lastDurationDisplayed = duration;
						}
					});
				}

				DateTime localPhoneTime = DateTime.Now;
				// If the previous tick ran under 5 seconds ago but the device clock moved more
				// than 10 seconds, the phone time was changed. With ticks one second apart, moving
				// the clock by an hour gives a gap of about 3600 seconds and forces a resync.
				if (refreshDurationOnlyLastCallNear)
				{
					if (lastLocalTime != null)
					{
						if (Math.Abs((lastLocalTime.Value - localPhoneTime).TotalSeconds) > 10)
						{
							lastSynchronization = null;
						}
					}
				}
				lastLocalTime = localPhoneTime;

				if (CrossConnectivity.Current.IsConnected)
				{
					DateTime? localLastSynchronization = lastSynchronization;
					// Offline ticks skip the sync but still record lastLocalTime. The sync runs on
					// a pool thread.
					if (localLastSynchronization == null || (localPhoneTime - localLastSynchronization.Value).TotalSeconds > lastResponse.SynchronizationInSeconds)
					{
						Task.Run(() =>
						{
							this.SynchronizeTime();
						});
					}
				}

				refreshDisplayTimerLastExecution = DateTime.Now;
			}
		}

		/// <summary>
		/// Measures DeltaTimeInMilliseconds with a direct HTTP POST instead of the pageBase queue,
		/// so no waiting indicator or result callback is involved. The URL and JSON body are built
		/// by ExternalApi from a CallerWaiting that is never enqueued.
		/// </summary>
		private async void SynchronizeTime()
		{
			if (synchronizationRunning)
			{
				return;
			}

			synchronizationRunning = true;
			bool synchronizationSuccessful = false;
			try
			{
				using (HttpClient client = new HttpClient())
				{
					client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
					client.Timeout = new TimeSpan(0, 0, 10);

					TimeClockServerTimeRequest request = new TimeClockServerTimeRequest()
					{
						EmployeeUser = Settings.Account.Email
					};

					var call = new CallerWaiting(CallKind.ObvaDexTimeClockServerTime,
						UiHelper.LanguageForApiCall, false, request);

					string url = ExternalApi.BuildCallUrl(call.CallKind, call.Language, call.Parameters);
					HttpContent content = new StringContent(ExternalApi.BuildCallPostContent(call.CallKind, call.Language, call.Parameters),
						Encoding.UTF8, "application/json");

					DateTime callStart = DateTime.Now;
					using (HttpResponseMessage result = await client.PostAsync(url, content))
					{
						if (result.IsSuccessStatusCode)
						{
							DateTime callStop = DateTime.Now;
							// Replies that took 10000 ms or more are ignored, matching the
							// 10-second client timeout set above.
							if ((callStop - callStart).TotalMilliseconds < 10000)
							{
								var parsedResult = await DownloadParser.ParseJson(call, await result.Content.ReadAsStreamAsync()) as TimeClockServerTimeResponse;
								// A reply with errors, or with a ServerTime of DateTime.MinValue,
								// counts as a failed sync.
								if (parsedResult.Errors.Count == 0 && parsedResult.ServerTime > DateTime.MinValue)
								{
									// The offset is server time minus receive time, plus half the
									// round trip less the server's ProcessingTime, which is taken
									// as milliseconds. Sent at t, received at t+400 ms,
									// ProcessingTime 100 and server time t+5000 ms give 4600 +
									// (400 - 100) / 2 = 4750 ms.
									double diffWithServerBegin = (parsedResult.ServerTime - callStop).TotalMilliseconds;
									double halfRoundTripTime = ((callStop - callStart).TotalMilliseconds - parsedResult.ProcessingTime) / 2;
									DeltaTimeInMilliseconds = diffWithServerBegin + halfRoundTripTime;
									synchronizationSuccessful = true;
									lastSynchronization = DateTime.Now;
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				synchronizationRunning = false;
			}

			// On failure, lastSynchronization is backdated so the next attempt comes after
			// SynchronizationInSecondsError seconds instead of a full period. With 300 and 30, it
			// is set to now minus 270 s, so 300 s have elapsed about 30 seconds later. Swallowed
			// exceptions, including timeouts, end up here too.
			if (!synchronizationSuccessful)
			{
				var localResponse = this.response;
				if (localResponse != null)
				{
					this.lastSynchronization = DateTime.Now.AddSeconds(-1 * localResponse.SynchronizationInSeconds).AddSeconds(localResponse.SynchronizationInSecondsError);
				}
				else
				{
					lastSynchronization = DateTime.Now;
				}
			}
		}

		/// <summary>
		/// Handles edits raised by expense cells through ObvaDexManager.ExpenseCellEvent. Each
		/// event becomes one ExpenseModifyRequest, built from the stored expense plus the change.
		/// Unchanged values, work-time-linked expenses and repeated switch toggles send nothing.
		/// </summary>
		public void ExpenseCellEventReceived(object sender, ExpenseCellEventArgs e)
		{
			// Events from other page instances share the ObvaDexManager event and are dropped
			// here. An empty ListViewInstance is accepted, but a tag from an earlier list
			// generation is not.
			if (e.ViewInstance != viewInstance)
			{
				return;
			}

			if (!string.IsNullOrEmpty(e.ListViewInstance) && e.ListViewInstance != listViewInstance)
			{
				return;
			}

			if (CrossConnectivity.Current.IsConnected)
			{
				// The expense is matched by CatalogId, so the first expense with that catalog is
				// the one edited.
				int index = eventsByDay.Expenses.ToList().FindIndex(x => x.CatalogId == e.CatalogId);
				if (index != -1)
				{
					Task.Run(async () =>
					{
						int changingQuantity = 1;
						bool mustTriggerCall = true;
						// Timing to check if he expense is linked to a worktime
						ExpenseModifyContainer expenseModifyContainer;
						ExpenseModifyRequest request;
						// The lock covers reading the expense and building the request. The call
						// is queued after the lock is released.
						lock ( this.expenseCellEventLocker)
						{
							ExpenseContainer expense = eventsByDay.Expenses[index];
							// Expenses linked to a work time are left out of this page's expense
							// list, and events for them send nothing.
							if (expense.LinkedToWorkTime)
							{
								return;
							}

							// This same list instance becomes expenseModifyContainer.Pictures, so
							// adding to either adds to both. Only the picture touched by this
							// event is sent.
							IList<PictureModifyContainer> pictureModifyContainers =
								new List<PictureModifyContainer>();
							expenseModifyContainer = new ExpenseModifyContainer()
							{
								ExpenseId = expense.ExpenseId,
								CatalogId = expense.CatalogId,
								IsChecked = expense.IsChecked,
								Quantity = expense.Quantity,
								Remark = expense.Remark,
								Pictures = pictureModifyContainers
							};
							request = new ExpenseModifyRequest
							{
								EmployeeUser = Settings.Account.Email,
								Year = selectedYear,
								Month = selectedMonth,
								Day = selectedDay,
								IsToday = response.IsToday,
								Expense = expenseModifyContainer,
								SelectedDepartmentId = eventsByDay?.SelectedDepartmentId,
								ContextEmployeeId = EmployeeContextObvaDex
									.EmployeeContextCurrentEmployee
							};
							switch (e.Type)
							{
								case ExpenseCellActionType.Photo:
									// Picture id resolution works as follows. Null or -1 gives no
									// id. An id below -1 is a virtual id looked up in
									// VirtualPictureMappings and stays null if unmapped. 0 or more
									// is used as is. For -5 mapped to 812, pid is 812.
									int? pid = null;
									if (e.Id.HasValue && e.Id.Value != -1)
									{
										if (e.Id.Value < -1 &&
										    ObvaDexManager.VirtualPictureMappings.ContainsKey(e.Id.Value))
										{
											pid = ObvaDexManager.VirtualPictureMappings[e.Id.Value];
										}
										else if (e.Id.Value > -1)
										{
											pid = e.Id.Value;
										}
									}

									// Any content other than REMOVE is a picture to send, and it
									// also ticks the expense. When a quantity is needed but
									// missing or zero, it is set to 1.
									if (e.Content != "REMOVE")
									{
										expenseModifyContainer.IsChecked = true;
										if (expense.NeedsQuantity)
										{
											if (!expenseModifyContainer.Quantity.HasValue ||
											    expenseModifyContainer.Quantity == 0)
											{
												expenseModifyContainer.Quantity = changingQuantity;
											}
										}

										expenseModifyContainer.Pictures.Add(
											new PictureModifyContainer()
											{
												PictureId = pid,
												NewPicture = e.Content
											});
									}
									else if (pid != null && pid > -1)
									{
										// A removal is sent only for a known server picture.
										// Removing an unmapped virtual picture sends only the
										// expense state.
										pictureModifyContainers.Add(new PictureModifyContainer()
										{
											PictureId = pid,
											NewPicture = e.Content
										});
									}

									// The virtual id travels with the request, so that
									// CallResultOk can map it to the id the server assigned.
									if (e.Id.HasValue && e.Id.Value < -1)
									{
										request.PictureModifyVirtualId = e.Id.Value;
									}

									break;
								case ExpenseCellActionType.Commentary:
									// A changed remark is sent, and a non-empty one also ticks the
									// expense and defaults its quantity to 1 where one is needed.
									// An unchanged remark sends nothing.
									if (expenseModifyContainer.Remark != e.Content)
									{
										expenseModifyContainer.Remark = e.Content;

										if (!string.IsNullOrEmpty(expenseModifyContainer.Remark))
										{
											expenseModifyContainer.IsChecked = true;
											if (expense.NeedsQuantity)
											{
												if (!expenseModifyContainer.Quantity.HasValue ||
												    expenseModifyContainer.Quantity == 0)
												{
													expenseModifyContainer.Quantity = changingQuantity;
												}
											}
										}
									}
									else
									{
										mustTriggerCall = false;
									}

									break;
								case ExpenseCellActionType.Entry:
									// The quantity text is parsed by
									// LogicHelper.SafeQuantityDecimalNullable, and the quantity
									// becomes 0 if that throws. The call is skipped when the
									// parsed value equals the previous one, so typing "2" over 2
									// does nothing.
									decimal? quantityBefore = expenseModifyContainer.Quantity;
									try
									{
										expenseModifyContainer.Quantity = LogicHelper.SafeQuantityDecimalNullable(e.Content);
									}
									catch (Exception)
									{
										expenseModifyContainer.Quantity = 0;
									}

									if (quantityBefore == expenseModifyContainer.Quantity)
									{
										mustTriggerCall = false;
									}

									break;
								case ExpenseCellActionType.Switch:
									if (Convert.ToBoolean(e.Content) != expense.IsChecked)
									{
										expense.IsChecked = true;
										expenseModifyContainer.IsChecked = Convert.ToBoolean(e.Content);

										// Only a real change of the checkbox is sent, and only one
										// pending switch per catalog. While the id is in
										// callsInProcessingExpenseChange, further toggles are
										// dropped until an expense reply or an invalid result
										// empties the bag.
										string catalogId = e.CatalogId.ToString(CultureInfo.InvariantCulture);
										// Note Ici verouillage : On en peu avoir qu'un seul a la fois sinon il est possible que pendant l'appel
										// l'un des quantités s'efface, un attribut sera affecter a "OnCallInprocess"
										if (callsInProcessingExpenseChange.Contains(catalogId))
										{
											mustTriggerCall = false;
										}
										else
										{
											callsInProcessingExpenseChange.Add(catalogId);

										}
									}
									else
									{
										mustTriggerCall = false;
									}

									break;
							}
						}

						// The expense summary is given status 1 before the call is queued, and a
						// successful reply redraws it.
						if (mustTriggerCall)
						{
							Device.BeginInvokeOnMainThread(() =>
							{
								ReusableViewsObvaDex.UpdateSummaryExpenseGridStatus(summaryExpenseGrid, 1);
							});
							var caller = new CallerWaiting(CallKind.ObvaDexModifyExpense,
								UiHelper.LanguageForApiCall,
								false, request);

							this.pageBase.ShowWaiting();
							await this.pageBase.EnqueueCaller(caller);
						}
					});
				}
			}
			else
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation,
						GlobalResources.NetworkError,
						GlobalResources.Ok);
				});
			}
		}

		/// <summary>
		/// Callback from the travel-time bar. It is ignored in validator mode and when travel time
		/// is active and the value equals TravelTimeNotLinkedToWorkTime. Minutes are rounded: 1 h
		/// 29 min 40 s is 89.67, sent as 90.
		/// </summary>
		private void TravelTimeChanged(TimeSpan travelTimeDuration)
		{
			if ( byDayValidationByPm || byDayValidationBySup )
			{
				return;
			}
			if (eventsByDay.TravelTimeActive)
			{
				if (eventsByDay.TravelTimeNotLinkedToWorkTime.TotalMinutes == travelTimeDuration.TotalMinutes)
				{
					return;
				}

			}

			TravelTimeModifyRequest request = new TravelTimeModifyRequest()
			{
				EmployeeUser = Settings.Account.Email,
				Year = selectedYear,
				Month = selectedMonth,
				Day = selectedDay,
				SelectedDepartmentId = eventsByDay?.SelectedDepartmentId,
				TravelTimeInMinutes = (int)Math.Round(travelTimeDuration.TotalMinutes),
				ContextEmployeeId = EmployeeContextObvaDex.EmployeeContextCurrentEmployee
			};
			var caller = new CallerWaiting(CallKind.ObvaDexModifyTravelTime,
				UiHelper.LanguageForApiCall,
				false, request);

			pageBase.ShowWaiting();
			pageBase.EnqueueCaller(caller);
		}

		/// <summary>
		/// Builds a 50×50 round button that opens the team member picker. It shows the people icon
		/// for the user's own entries, or the chosen person's initials over an empty button.
		/// </summary>
		private View PrepareEmployeeContextView()
		{
			var gridView = new Grid
			{
				HeightRequest = 50,
				WidthRequest = 50,
				Padding = 0,
				ColumnSpacing = 0,
				RowSpacing = 0,
				BackgroundColor = Color.Transparent,
				IsClippedToBounds = true,
				ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}, //
				},
				RowDefinitions = new RowDefinitionCollection
				{
					new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}, // all 
				}
			};

			employeeContextMeImageButton = new ImageButton
			{
				HorizontalOptions = LayoutOptions.Center,
				WidthRequest = 50,
				HeightRequest = 50,
				Source = ImageSource.FromFile(PlatformHelper.PictureName("people_white", "people_white", "people_white_wp")),
				Aspect = Aspect.AspectFit,
				BackgroundColor = DesignStyleHelper.ConvertFromHex(CurrentDesignStyleApp.Button.BackgroundColor).MultiplyAlpha(0.9),
				CornerRadius = 25,
				Padding = 0
			};

			employeeContextOther = new LabelExtendedViewDefault(1, CurrentDesignStyleApp)
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Margin = 0,
				IsClippedToBounds = true,
				Padding = 0,
				Label =
				{
					Text = string.Empty,
					TextColor = DesignStyleHelper.ConvertFromHex(CurrentDesignStyleApp.Button.TextColor),
					FontSize = 20,
					FontAttributes = FontAttributes.Bold,
					HorizontalTextAlignment = TextAlignment.Center
				}
			};
			employeeContextOther.Label.VerticalOptions = LayoutOptions.Center;
			// InputTransparent lets taps on the initials reach the ImageButton underneath.
			employeeContextOther.InputTransparent = true;

			gridView.Children.Add(employeeContextMeImageButton);
			gridView.Children.Add(employeeContextOther);

			// The picker source is refreshed from the latest reply before each opening.
			employeeContextMeImageButton.Clicked += async (object sender, EventArgs e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap())
				{
					return;
				}

				employeeContextObvaDex.DefineSource(response.EmployeesForEntries);
				var pickDatePopup = new PopupPage {IsAnimationEnabled = false, HasSystemPadding = true};
				pickDatePopup.Content = contextPickerView;
				popupDisplayed = true;
				await NavigationState.NavigationPage.Navigation.PushPopupAsync(pickDatePopup, false);
			};

			employeeContextActionView = gridView;
			return employeeContextActionView;
		}

		/// <summary>
		/// Called by EmployeeContextObvaDex after a person is picked. The popup closes
		/// asynchronously while the day reloads at once for the new context, which UpdateAllContent
		/// reads from the static EmployeeContextCurrentEmployee.
		/// </summary>
		private void EmployeeContextChanged()
		{
			Device.BeginInvokeOnMainThread(
				async () =>
				{
					popupDisplayed = false;
					await NavigationState.NavigationPage.Navigation.PopPopupAsync(true);
				});
			UpdateAllContent(null, false, false, null);
		}

		private void EmployeeContextCancelled()
		{
			Device.BeginInvokeOnMainThread(
				async () =>
				{
					popupDisplayed = false;
					await NavigationState.NavigationPage.Navigation.PopPopupAsync(true);
				});
		}

		/// <summary>
		/// Shows the context button only for a loaded non-validator day with at least one listed
		/// employee. A stored id that is missing from the list, or that is the user's own, falls
		/// back to -1. When the button is hidden, the context is reset to -1.
		/// </summary>
		private void DisplayEmployeeContextSelector(List<EmployeeContainer> employeesForContext)
		{
			bool visible = false;
			if (response != null)
			{
				visible = employeesForContext != null && employeesForContext.Count > 0 &&
				          !this.byDayValidationBySup &&
				          !this.byDayValidationByPm;
			}

			if (visible)
			{
				EmployeeContextObvaDex.IsMe = EmployeeContextObvaDex.EmployeeContextCurrentEmployee == -1;
				EmployeeContainer selectedEmployee = null;
				if (!EmployeeContextObvaDex.IsMe)
				{
					EmployeeContainer isMe = employeesForContext.Where(e => e.IsMe).FirstOrDefault();
					selectedEmployee = employeesForContext.Where(e => e.Id == EmployeeContextObvaDex.EmployeeContextCurrentEmployee).FirstOrDefault();
					if (selectedEmployee == null)
					{
						EmployeeContextObvaDex.EmployeeContextCurrentEmployee = -1;
						EmployeeContextObvaDex.IsMe = true;
					}
					else
					{
						if (isMe != null && isMe.Id == EmployeeContextObvaDex.EmployeeContextCurrentEmployee)
						{
							EmployeeContextObvaDex.EmployeeContextCurrentEmployee = -1;
							EmployeeContextObvaDex.IsMe = true;
						}
					}
				}

				employeeContextMeImageButton.Source = EmployeeContextObvaDex.IsMe
					? ImageSource.FromFile(PlatformHelper.PictureName("people_white", "people_white", "people_white_wp"))
					: null;

				// When IsMe is false here, selectedEmployee is set, because an unmatched or own id
				// switched IsMe back to true above.
				employeeContextOther.Label.Text = EmployeeContextObvaDex.IsMe ? string.Empty : ObvaDexManager.InitialsOfPerson(selectedEmployee.Label);
			}
			else
			{
				EmployeeContextObvaDex.EmployeeContextCurrentEmployee = -1;
			}

			employeeContextActionView.IsVisible = visible;
		}

		/// <summary>
		/// Passes the generic completion on to pageBase. Handling by call kind happens in
		/// CallResultOk and CallInvalidResult.
		/// </summary>
		public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
		{
			pageBase?.TaskDone(callerWaiting, result, raisedException);
		}

		/// <summary>
		/// An invalid result releases everything this page holds: the day-load flag, the pending
		/// cell to open and the pending switch ids. It then shows the network error, refreshes the
		/// current photo grid and sends an UploadDone cell event tagged with viewInstance.
		/// </summary>
		public void CallInvalidResult(CallerWaiting callerWaiting, object result)
		{
			if (callerWaiting == null)
			{
				throw new ArgumentNullException(nameof(callerWaiting));
			}

			// En cas d'erreur, on permet le retry des utilisateurs
			byDayInCall = 0;
			triggerOpenDisplayListCell = 0;
			while (!callsInProcessingExpenseChange.IsEmpty)
			{
				string item;
				callsInProcessingExpenseChange.TryTake(out item);
			}

			Device.BeginInvokeOnMainThread(async () =>
			{
				await NavigationState.NavigationPage
					.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
				if (ObvaDexManager.Instance().CurrentPhotoGrid != null)
				{
					ObvaDexManager.Instance().CurrentPhotoGrid.RefreshPhotoGridLayout();
					ObvaDexManager.Instance().SendCellEventToRegistered(
						new ExpenseCellEventArgs(viewInstance, null, ExpenseCellActionType.UploadDone, -1, null, false,
							null));
				}
			});
			pageBase?.HideWaiting();
		}

		/// <summary>
		/// Branches on the call kind. Each branch checks the reply type and runs
		/// CheckIfNoWarningAndError, which shows any messages. UI changes are posted to the main
		/// thread, and the waiting indicator is hidden at the end.
		/// </summary>
		public void CallResultOk(CallerWaiting callerWaiting, object result)
		{
			if (callerWaiting == null)
			{
				throw new ArgumentNullException(nameof(callerWaiting));
			}

			// Copy-day replies carry a full day and share this day-load path.
			if (callerWaiting.CallKind == CallKind.ObvaDexWorkTimeByDay ||
			    callerWaiting.CallKind == CallKind.ObvaDexCopyDay)
			{
				WorkTimeByDayResponse workTimeByDayResponse = result as WorkTimeByDayResponse;
				if (workTimeByDayResponse != null && CheckIfNoWarningAndError(workTimeByDayResponse))
				{
					// The reply and its date are stored before the main-thread update, even when a
					// department prompt follows. eventsByDay is updated only on the path without
					// the prompt.
					response = workTimeByDayResponse;
					selectedDay = response.Day;
					selectedMonth = response.Month;
					selectedYear = response.Year;

					Device.BeginInvokeOnMainThread(() =>
					{
						// A fresh load counts as a today check and postpones CheckIsToday by 60
						// seconds.
						lastIsTodayCall = DateTime.Now;

						// When the server needs a department first, the user picks one from the
						// labels in alphabetical order. The day is then requested again with that
						// department's Id.
						if (workTimeByDayResponse.DepartmentSelectionRequired && workTimeByDayResponse.Departments != null &&
						    workTimeByDayResponse.Departments.Count > 0)
						{
							string[] departementsChoices = workTimeByDayResponse.Departments.Select(d => d.Label).OrderBy(d => d).ToArray();
							pageBase?.HideWaiting();

							Device.BeginInvokeOnMainThread(async () =>
							{
								string selectedDepartment = null;
								// Cancel or an empty result reopens the sheet, so the load
								// continues only once a department is chosen.
								while (string.IsNullOrEmpty(selectedDepartment) || selectedDepartment == GlobalResources.Cancel)
								{
									selectedDepartment = await NavigationState.NavigationPage
										.DisplayActionSheet(
											SpecificResourcesAccessor.GetString("selectDepartment"),
											GlobalResources.Cancel, null,
											departementsChoices);
								}
								this.byDayInCall = 0;
								// First matches by label, so if two departments share a label, the
								// first one is used.
								UpdateAllContent(workTimeByDayResponse.Departments.First(d => d.Label == selectedDepartment).Id, false,
									false, null);
							});
						}
						else
						{
							this.byDayInCall = 0;
							// Resets every action button to the no-timer state.
							// RefreshRunningTimer overrides them further down when a timer is
							// running.
							addEventImageButton.IsVisible = response.CanCreateNewWorkTime || response.CanCreateAbsence;
							copyDayImageButton.IsVisible = response.CanCopy;

							timeclockStartImageButton.IsVisible = !response.IsVerifiedAndLocked && response.TimeClockActive;
							timerStartImageButton.IsVisible = !response.IsVerifiedAndLocked && (response.HourlyTimerActive || response.TimeClockManualStartAllowed);

							timeclockStopImageButton.IsVisible = false;
							timerStopImageButton.IsVisible = false;
							timerEditImageButton.IsVisible = false;
							timerStartTimeLabel.IsVisible = false;
							timerDurationLabel.IsVisible = false;

							summaryExpenseGrid.IsVisible = !response.HideExpenseSummary;

							// Presets the copy-from field with the server's default source date.
							if (response.CanCopy)
							{
								if (Device.RuntimePlatform == Device.Android)
								{
									copyDatePicker.Date = response.CopyDefaultFrom;
								}
								else
								{
									copyDateEntryValue = response.CopyDefaultFrom;
									copyDateEntry.Entry.Text = copyDateEntryValue.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
								}

								copyLabelInfo.Label.Text = response.CopyInfoLabel;
							}

							if (response.DisplayHeaderWarning && !string.IsNullOrEmpty(response.DisplayHeaderMessage))
							{
								headerWarningGridLayout.IsVisible = true;
								headerWarningLabel.Label.Text = response.DisplayHeaderMessage;
							}
							else
							{
								headerWarningGridLayout.IsVisible = false;
							}

							if (response.IsValidationRejected)
							{
								rejectActionGridLayout.IsVisible = true;
								rejectValidationRemarkLabel.Label.Text = response.ValidationRemark;
								rejectValidationRemarkLabel.IsVisible = !string.IsNullOrWhiteSpace(response.ValidationRemark);

								rejectActionRevalidate.IsVisible = response.CanRevalidate;
								// The notice is hidden when it has neither a remark nor a
								// revalidate button to show.
								if (!rejectValidationRemarkLabel.IsVisible && !rejectActionRevalidate.IsVisible)
								{
									rejectActionGridLayout.IsVisible = false;
								}
							}
							else
							{
								rejectActionGridLayout.IsVisible = false;
								rejectActionRevalidate.IsVisible = false;
							}

							eventsByDay = workTimeByDayResponse;

							Title = UiHelper.FormatBarTitle(workTimeByDayResponse.Title, CurrentDesignStyleApp);
							if (NavigationState.DetailPage != null)
							{
								NavigationState.DetailPage.RefreshPageTitle();
							}

							// Bar width scales with expected/maximal time and fill with
							// effective/expected, and a zero divisor is replaced by 1. Expected
							// 480 min, maximal 600 and effective 240 give a width of 0.8 ×
							// ProgressBarWidth and a fill of 0.5.
							double totalRatio = workTimeByDayResponse.DayMaximalTotalTime.TotalMinutes == 0 ? 1 : (workTimeByDayResponse.DayExpectedTotalTime.TotalMinutes / workTimeByDayResponse.DayMaximalTotalTime.TotalMinutes);
							double totalBarWidth = ObvaDexManager.ProgressBarWidth * totalRatio;
							double totalFillPercentage = workTimeByDayResponse.DayEffectiveTotalTime.TotalMinutes / (workTimeByDayResponse.DayExpectedTotalTime.TotalMinutes == 0 ? 1 : workTimeByDayResponse.DayExpectedTotalTime.TotalMinutes);
							ReusableViewsObvaDex.UpdateSummaryProgressBarGrid(summaryProgressBarGrid, totalBarWidth, totalFillPercentage,
								workTimeByDayResponse.IsVerifiedAndLocked, workTimeByDayResponse.LabelSummary, workTimeByDayResponse.DayEffectiveTotalTimeText, " / " + workTimeByDayResponse.DayExpectedTotalTimeText);

							ReusableViewsObvaDex.UpdateSummaryExpenseGrid(summaryExpenseGrid,
								workTimeByDayResponse.IsVerifiedAndLocked,
								workTimeByDayResponse.ExpenseSummary, workTimeByDayResponse.ExpenseTotalText);


							// Travel time
							double travelTimeTotalRatio = workTimeByDayResponse.TravelTimeMaximalTotalTime.TotalMinutes == 0 ? 1 : (workTimeByDayResponse.TravelTimeExpectedTotalTime.TotalMinutes / workTimeByDayResponse.TravelTimeMaximalTotalTime.TotalMinutes);
							// Travel time uses the same width and fill formulas, applied to the
							// travel-time totals.
							double travelTimeTotalBarWidth = ObvaDexManager.ProgressBarWidth * travelTimeTotalRatio;
							double travelTimeTotalFillPercentage = workTimeByDayResponse.TravelTimeTotalTime.TotalMinutes / (workTimeByDayResponse.TravelTimeExpectedTotalTime.TotalMinutes == 0 ? 1 : workTimeByDayResponse.TravelTimeExpectedTotalTime.TotalMinutes);

							ReusableViewsObvaDex.UpdateSummaryTravelTimeGrid(travelTimeProgressBarGrid, workTimeByDayResponse.TravelTimeActive,
								workTimeByDayResponse.IsVerifiedAndLocked,
								workTimeByDayResponse.LabelTravelTimeSummary,
								workTimeByDayResponse.TravelTimeTotalTimeText,
								" / " + workTimeByDayResponse.TravelTimeExpectedTotalTimeText, travelTimeTotalBarWidth,
								travelTimeTotalFillPercentage,
								workTimeByDayResponse.TravelTimeDayOverall,
								workTimeByDayResponse.LabelTravelTimeOverall,
								workTimeByDayResponse.TravelTimeNotLinkedToWorkTime
								);

							// The work-time list is replaced rather than edited. A new List wraps
							// each DisplayListCell with the reply's state colors and pictures, and
							// ItemsSource is set to null first so the ListView rebinds.
							if (list != null)
							{
								TimeDurationListCell.ElementDesign = contentElement.DesignStylePageSafe();
								listView.IsRefreshing = true;
								list.Clear();
								list = workTimeByDayResponse.DisplayListCells.Select(c => new DisplayListCellContainerForList()
										{Container = c, StatesBgColor = workTimeByDayResponse.StatesBgColor, StatesPictures = workTimeByDayResponse.StatesPictures})
									.ToList();
								listView.ItemsSource = null;
								listView.ItemsSource = list;

								listView.IsRefreshing = false;

								// Height is rows × row height, plus 1 per row on Android. Five
								// rows of 55 give 275, or 280 on Android.
								int listRowHeight = (int)Math.Round(DayDetailObvaDex.CurrentDesignStyleList.List.RowHeightPlatform + DayDetailObvaDex.CurrentDesignStyleList.List.ItemPaddingPlatform.Top + DayDetailObvaDex.CurrentDesignStyleList.List.ItemPaddingPlatform.Bottom) + DayDetailObvaDex.RowHeightExtraHeight;
								int listHeight = list.Count * listRowHeight + (Device.RuntimePlatform != Device.Android ? 0 : list.Count);
								listView.HeightRequest = listHeight;
								generalGridLayoutScrollable.RowDefinitions[GeneralGridWorkTimeListGridRow].Height = listHeight;

								// Runs once after a modify reply. -1 opens the running timer in
								// the editor. Any other value opens the event cell (ListCellKind
								// 0) with that WorkItemId if it is in the new list. The trigger is
								// cleared whether or not a target was found.
								if (triggerOpenDisplayListCell != 0)
								{
									if (triggerOpenDisplayListCell == -1)
									{
										// Cas d'un démarrage du timer
										if (this.response.WorkTimeInTimer != null)
										{
											Device.BeginInvokeOnMainThread(async () =>
											{
												await this.TimerEditTapExecute();
											});
										}
	
									}
									else
									{
										// Cas d'affichage de la fiche d'événement
										DisplayListCellContainerForList cellContainer =
											list.Where(c => c.Container.ListCellKind == 0 && c.Container.WorkItemId == triggerOpenDisplayListCell)
												.FirstOrDefault();
										if (cellContainer != null)
										{
											Device.BeginInvokeOnMainThread(async () =>
											{
												await this.ListViewItemTappedForCell(cellContainer);
											});
										}
									}
	
									triggerOpenDisplayListCell = 0;
								}
							}

							if (expenseList != null)
							{
								expenseList.Clear();

								ExpenseListCell.ElementDesign = CurrentDesignStyleList;
								if (expenseListView != null)
								{
									expenseListView.ItemsSource = null;
								}

								// A new generation tag is taken before the items are created, so
								// events from cells of the previous list are ignored.
								listViewInstance = DateTime.Now.ToString("yyyyMMddHHmmssfff");
								foreach (ExpenseContainer expense in workTimeByDayResponse.Expenses)
								{
									// Work-time-linked expenses are kept out of the day's expense
									// list.
									if (!expense.LinkedToWorkTime)
									{
											expenseList.Add(new ExpenseContainerNotify(expense, viewInstance)
										{
											StatesPictures = workTimeByDayResponse.StatesPictures,
											StatesBgColor = workTimeByDayResponse.StatesBgColor,
											ByDayForValidation = byDayValidationByPm || byDayValidationBySup,
											ListGenerationDate = listViewInstance
										});
									}
								}

								CreateAndAddExpenseListView();
							}

							if (byDayValidationBySup || byDayValidationByPm)
							{
								validationRemarkEditor.Text = workTimeByDayResponse.ValidationRemark;

								// The validation controls are shown and enabled only while at
								// least one displayed cell is still pending.
								bool isEnabled = workTimeByDayResponse.DisplayListCells.Any(c => c.ValidationState == (int)ValidationState.EnAttente);
								validationGridLayout.IsVisible = isEnabled;
								validationRemarkEditor.IsEnabled = isEnabled;
								validationReject.IsEnabled = isEnabled;
								validationAccept.IsEnabled = isEnabled;
							}

							// The server decides whether previous/next navigation is offered, and
							// an empty label hides the button.
							labelPreviousDay.IsVisible = !string.IsNullOrEmpty(workTimeByDayResponse.ShowPreviousDayText);
							labelNextDay.IsVisible = !string.IsNullOrEmpty(workTimeByDayResponse.ShowNextDayText);

							labelPreviousDay.Label.Text = workTimeByDayResponse.ShowPreviousDayText;
							labelNextDay.Label.Text = workTimeByDayResponse.ShowNextDayText;

							RefreshRunningTimer();

							// Runs last, so the context button reflects the final reply and can
							// reset a stale context.
							DisplayEmployeeContextSelector(workTimeByDayResponse.EmployeesForEntries);
						}

					});
				}
				else
				{
					// A day reply that is missing or carries messages still releases the day-load
					// flag, so the user can try again.
					byDayInCall = 0;
				}
			}
			else if (callerWaiting.CallKind == CallKind.ObvaDexModifyExpense)
			{
				ExpenseModifyResponse expenseModifyResponse = result as ExpenseModifyResponse;
				if (expenseModifyResponse != null && CheckIfNoWarningAndError(expenseModifyResponse))
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						ExpenseModifyRequest request = callerWaiting.Parameters[0] as ExpenseModifyRequest;
						// For a photo upload with a virtual id, the highest PictureLinks id in the
						// returned expense is taken as the new picture's server id. It is stored
						// for that virtual id and replaces any earlier mapping.
						if (request != null && request.PictureModifyVirtualId != 0)
						{
							int lastPictureId = -1;
							ExpenseContainer expenseContainer = expenseModifyResponse.Expense;

							if (expenseContainer != null && expenseContainer.PictureLinks != null && expenseContainer.PictureLinks.Count > 0)
							{
								lastPictureId = expenseContainer.PictureLinks.Max(pict => pict.Id);
							}

							if (lastPictureId != -1)
							{
								if (!ObvaDexManager.VirtualPictureMappings.ContainsKey(request.PictureModifyVirtualId))
								{
									ObvaDexManager.VirtualPictureMappings.Add(request.PictureModifyVirtualId, lastPictureId);
								}
								else
								{
									ObvaDexManager.VirtualPictureMappings[request.PictureModifyVirtualId] = lastPictureId;
								}
							}
						}

						if (ObvaDexManager.Instance().CurrentPhotoGrid != null)
						{
							ObvaDexManager.Instance().CurrentPhotoGrid.RefreshPhotoGridLayout();
							ObvaDexManager.Instance().SendCellEventToRegistered(
								new ExpenseCellEventArgs(this.viewInstance, null, ExpenseCellActionType.UploadDone, -1, null, false,
									null));
						}

						// The returned expense replaces the stored one with the same CatalogId.
						// The summary and the expense list are then rebuilt from eventsByDay with
						// a new generation tag.
						int index = eventsByDay.Expenses.ToList().FindIndex(x => x.CatalogId == expenseModifyResponse.Expense.CatalogId);
						if (index != -1)
						{
							eventsByDay.Expenses[index] = expenseModifyResponse.Expense;

							ReusableViewsObvaDex.UpdateSummaryExpenseGrid(summaryExpenseGrid,
								eventsByDay.IsVerifiedAndLocked,
								eventsByDay.ExpenseSummary, expenseModifyResponse.TotalExpenseText);

							if (expenseList != null)
							{
								if (expenseListView != null)
								{
									expenseListView.ItemsSource = null;
								}
								expenseList.Clear();
								listViewInstance = DateTime.Now.ToString("yyyyMMddHHmmssfff");
								foreach (ExpenseContainer expense in eventsByDay.Expenses)
								{
									if (!expense.LinkedToWorkTime)
									{
										expenseList.Add(new ExpenseContainerNotify(expense, viewInstance)
										{
											StatesBgColor = response.StatesBgColor,
											StatesPictures = response.StatesPictures,
											ByDayForValidation = byDayValidationByPm || byDayValidationBySup,
											ListGenerationDate = listViewInstance
										});
									}
								}

								CreateAndAddExpenseListView();
							}
						}

						// Empties the whole bag, not just this catalog's id, so every pending
						// switch can be sent again.
						string catalogId = expenseModifyResponse.Expense.CatalogId.ToString(CultureInfo.InvariantCulture);
						while (callsInProcessingExpenseChange.TryTake(out catalogId))
						{
						}
					});
				}
				else
				{
					// Expense replies that are missing or carry messages also empty the bag.
					while (!callsInProcessingExpenseChange.IsEmpty)
					{
						string item;
						callsInProcessingExpenseChange.TryTake(out item);
					}
				}
			}
			else if (CallKind.ObvaDexValidationDay == callerWaiting.CallKind)
			{
				ValidationDayChangeResponse validationDayChangeResponse = result as ValidationDayChangeResponse;
				if (validationDayChangeResponse != null && CheckIfNoWarningAndError(validationDayChangeResponse))
				{
					Device.BeginInvokeOnMainThread(async () =>
					{
						if (!string.IsNullOrEmpty(validationDayChangeResponse.ValidationConfirmMessage))
						{
							await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation,
								validationDayChangeResponse.ValidationConfirmMessage,
								GlobalResources.Ok);
						}
						// After a successful validation the page closes without reloading.
						await NavigationState.NavigationPage.Navigation.PopAsync(false);
					});
				}
			} else if (CallKind.ObvaDexValidationAgain == callerWaiting.CallKind)
			{
				ValidationAgainResponse validationAgainResponse = result as ValidationAgainResponse;
				if (validationAgainResponse != null && CheckIfNoWarningAndError(validationAgainResponse))
				{
					Device.BeginInvokeOnMainThread(async () =>
					{
						if (!string.IsNullOrEmpty(validationAgainResponse.ActionConfirmMessage))
						{
							await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation,
								validationAgainResponse.ActionConfirmMessage,
								GlobalResources.Ok);
						}

						rejectActionGridLayout.IsVisible = false;
						rejectActionRevalidate.IsVisible = false;
					});
				}
			}
			else if (CallKind.ObvaDexModifyTravelTime == callerWaiting.CallKind)
			{
				// Redraws both bars from the travel-time reply's totals. The labels, the active
				// and locked flags and the day overall value still come from the stored day
				// response.
				TravelTimeModifyResponse travelModifyResponse = result as TravelTimeModifyResponse;
				if (travelModifyResponse != null && CheckIfNoWarningAndError(travelModifyResponse))
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						TravelTimeModifyRequest request = callerWaiting.Parameters[0] as TravelTimeModifyRequest;


						double totalRatio = travelModifyResponse.DayMaximalTotalTime.TotalMinutes == 0 ? 1 : (travelModifyResponse.DayExpectedTotalTime.TotalMinutes / travelModifyResponse.DayMaximalTotalTime.TotalMinutes);
						double totalBarWidth = ObvaDexManager.ProgressBarWidth * totalRatio;
						double totalFillPercentage = travelModifyResponse.DayEffectiveTotalTime.TotalMinutes / (travelModifyResponse.DayExpectedTotalTime.TotalMinutes == 0 ? 1 : travelModifyResponse.DayExpectedTotalTime.TotalMinutes);
						ReusableViewsObvaDex.UpdateSummaryProgressBarGrid(summaryProgressBarGrid, totalBarWidth, totalFillPercentage,
							response.IsVerifiedAndLocked, response.LabelSummary, travelModifyResponse.DayEffectiveTotalTimeText, " / " + travelModifyResponse.DayExpectedTotalTimeText);


						// Travel time
						double travelTimeTotalRatio = travelModifyResponse.TravelTimeMaximalTotalTime.TotalMinutes == 0 ? 1 : (travelModifyResponse.TravelTimeExpectedTotalTime.TotalMinutes / travelModifyResponse.TravelTimeMaximalTotalTime.TotalMinutes);
						double travelTimeTotalBarWidth = ObvaDexManager.ProgressBarWidth * travelTimeTotalRatio;
						double travelTimeTotalFillPercentage = travelModifyResponse.TravelTimeTotalTime.TotalMinutes / (travelModifyResponse.TravelTimeExpectedTotalTime.TotalMinutes == 0 ? 1 : travelModifyResponse.TravelTimeExpectedTotalTime.TotalMinutes);

						ReusableViewsObvaDex.UpdateSummaryTravelTimeGrid(travelTimeProgressBarGrid,
							response.TravelTimeActive,
							response.IsVerifiedAndLocked,
							response.LabelTravelTimeSummary,
							travelModifyResponse.TravelTimeTotalTimeText,
							" / " + travelModifyResponse.TravelTimeExpectedTotalTimeText, travelTimeTotalBarWidth,
							travelTimeTotalFillPercentage,
							response.TravelTimeDayOverall,
							response.LabelTravelTimeOverall,
							travelModifyResponse.TravelTimeNotLinkedToWorkTime
						);

					});
				}
			}
			else if (callerWaiting.CallKind == CallKind.ObvaDexWorkTimeModify)
			{
				// A work-time modify (timer start, stop or scan) is followed by a full day reload.
				// The cell the server asks to open afterwards is remembered first.
				WorkTimeByDayResponse workTimeByDayResponse = result as WorkTimeByDayResponse;
				WorkTimeModifyRequest request = callerWaiting.Parameters[0] as WorkTimeModifyRequest;
				if (workTimeByDayResponse != null && CheckIfNoWarningAndError(workTimeByDayResponse))
				{
					this.triggerOpenDisplayListCell = workTimeByDayResponse.TriggerOpenDisplayListCell;
					UpdateAllContent(null, false, false, null);
				}
			}
			else if (callerWaiting.CallKind == CallKind.ObvaDexIsDateToday)
			{
				// This local named response hides the field of the same name. The page jumps to
				// the server's today only if the shown day did not change while the request was
				// pending.
				IsDateTodayResponse response = result as IsDateTodayResponse;
				IsDateTodayRequest request = callerWaiting.Parameters[0] as IsDateTodayRequest;
				if (response != null && CheckIfNoWarningAndError(response))
				{
					if (!response.IsToday && this.selectedYear == request.Year &&
					    this.selectedMonth == request.Month &&
					    this.selectedDay == request.Day)
					{
						this.selectedYear = response.TodayYear;
						this.selectedMonth = response.TodayMonth;
						this.selectedDay = response.TodayDay;

						UpdateAllContent(null, false, false, null);
					}
				}
			}
        	
			pageBase?.HideWaiting();
		}

		/// <summary>
		/// Joins all error messages and then all warning messages, each followed by a newline, into
		/// one alert. Returns false when there is at least one message, so a warning stops a reply
		/// just as an error does.
		/// </summary>
		public bool CheckIfNoWarningAndError(ResponseBase responseBase)
		{
			string errorsOrWarnings = string.Empty;
			foreach (ResponseStatusItem warn in responseBase.Errors)
			{
				errorsOrWarnings += warn.Message + "\n";
			}

			foreach (ResponseStatusItem warn in responseBase.Warnings)
			{
				errorsOrWarnings += warn.Message + "\n";
			}

			if (!errorsOrWarnings.Equals(string.Empty))
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation,
						errorsOrWarnings, GlobalResources.Ok);
				});
				return false;
			}

			return true;
		}

		public Uri AlternativeWebpage(CallerWaiting callerWaiting)
		{
			return new Uri("http://www.vendor.example/");
		}

		/// <summary>
		/// Which time-clock action the scanner page was opened for.
		/// </summary>
		private enum BarcodeScanType
		{
			None,
			ScanTimeClockStart,
			ScanTimeClockStop
		}

		/// <summary>
		/// Which field the shared date popup writes its chosen date to.
		/// </summary>
		private enum DatePickerTarget
		{
			None,
			CopyDate,
			CalendarNavigate
		}
	}
}
