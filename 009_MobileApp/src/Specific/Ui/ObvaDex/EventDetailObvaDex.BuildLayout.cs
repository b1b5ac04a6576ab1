/*
 * Builds the whole detail page for one day's event, either an existing one held in selectedEvent
 * or a new one when it is null, and returns the root grid. The root holds a scroll view over a
 * stacked grid of work-time/absence buttons, detail rows and expenses, with a fixed bottom row for
 * delete and save. Each section's controls are kept in fields so that the handlers wired here, and
 * the page's other methods they call such as RefreshDurationPicker, RefreshTaskDuration and
 * DisplayOrHideBonusDefinitionPicker, can read and change them later. Flags on eventsByDay and
 * isReadOnly decide which sections are added, shown or enabled. The search overlays are created
 * last, once every field their taps touch exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Controls;
using MobileApp.Logic.Service;
using MobileApp.Ui.Container;
using WelvaVan.DataObjects;
using MobileApp.Specific.Resources;
using MobileApp.Resources;
using MobileApp.Specific.Ui.ObvaDex;
using MobileApp.Ui.DefaultView;
using MobileApp.Helpers;
using MobileApp.Ui.Helper;
using Xamarin.Essentials;
using MobileApp.Logic;
using WelvaVan.DataObjects.Business.Containers;
using MobileApp.Common.Enums;
using System.Net.Http;
using System.Net.Http.Headers;
using MobileApp.Specific.Logic.ObvaDex;

namespace MobileApp.Specific.Ui.ObvaDex
{
	/// <summary>
	/// Event details in ObvaDex UI. It migh be a new event or an existing one. It's possible Any change and make necessary commands.
	/// </summary>
	public partial class EventDetailObvaDex : ContentPageExtended, IApiCallerDone
	{
		#region UI functions

		/// <summary>
		/// Build the whole layout from details to others layout events and another could appear.
		/// </summary>
		/// <returns>The View</returns>
		private View BuildLayout()
		{
			int imageHeight = 30;
			int iconImageHeight = 30;

			Thickness margin = currentDesignStyleApp.PaddingPlatform;

			Thickness marginItem = new Thickness(5, 5, 5, 5);
			// Time pickers get a margin of 5 on one platform and none on the others, picked
			// through UiHelper.DeviceOnPlatform.
			Thickness timePickerMargin = UiHelper.DeviceOnPlatform<Thickness>(new Thickness(5), new Thickness(0), new Thickness(0));

			Color colorButtonFont = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.TextColor);
			Color colorButtonBack = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.Button.BackgroundColor);

			// Root layout: row 0 takes all free height for the scrolling content, row 1 sizes to
			// the bottom button bar so the bar stays in view while the content scrolls.
			generalGridLayout = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = currentDesignStyleApp.PaddingPlatform,
				ColumnSpacing = 0,
				RowSpacing = 0,
				BackgroundColor = Color.Transparent,
				IsClippedToBounds = true,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				},
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
				},
			};

			// Content stacked inside the scroll view: row 0 holds the work-time/absence buttons,
			// row 1 the event details, row 2 the expenses.
			var generalGrid = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = currentDesignStyleApp.PaddingPlatform,
				ColumnSpacing = 0,
				RowSpacing = 0,
				BackgroundColor = Color.Transparent,
				IsClippedToBounds = true,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				},
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
				},
			};

			var middleDayAndAbsenceButtonsGrid = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = currentDesignStyleApp.PaddingPlatform,
				ColumnSpacing = 0,
				RowSpacing = 0,
				BackgroundColor = Color.Transparent,
				IsClippedToBounds = true,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				},
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
				}
			};

			absenceButton = new ButtonViewDefault(currentDesignStyleApp)
			{
				Button =
				{
					Text = SpecificResourcesAccessor.GetString("absence"),
					TextColor = colorButtonFont,
					FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
					BackgroundColor = colorButtonBack
				}
			};

			// Switching to an absence works only while a new event is being created; for an
			// existing event, or when the day allows no new absence, the tap does nothing.
			absenceButton.Button.Clicked += (sender, e) =>
			{
				if (selectedEvent == null)
				{
					if (eventsByDay.CanCreateAbsence)
					{
						ReplaceWorkTimeByAbsence();
					}
				}
			};

			workTimeButton = new ButtonViewDefault(currentDesignStyleApp)
			{
				Button =
				{
					Text = SpecificResourcesAccessor.GetString("task"),
					TextColor = colorButtonFont,
					FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
					BackgroundColor = colorButtonBack
				}
			};

			// Mirror of the absence button: only a new event can be turned back into work time,
			// and only when the day allows one more.
			workTimeButton.Button.Clicked += (sender, e) =>
			{
				if (selectedEvent == null)
				{
					if (eventsByDay.CanCreateNewWorkTime)
					{
						ReplaceAbsenceByWorkTime();
					}
				}
			};

			middleDayAndAbsenceButtonsGrid.Children.Add(workTimeButton, 0, 0);
			middleDayAndAbsenceButtonsGrid.Children.Add(absenceButton, 1, 0);

			generalGrid.Children.Add(middleDayAndAbsenceButtonsGrid, 0, 0);

			// Detail rows by index: 0 all-day, 1 break, 2 times, 3 project, 4 absence, 5 travel
			// time, 6 bonus, 7 other employees, 8 tasks, 9 info comment, 10 task comments. A
			// section that is not added leaves its Auto row without children, so the row takes no
			// height.
			var eventDetailGrid = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = currentDesignStyleApp.PaddingPlatform,
				ColumnSpacing = 0,
				RowSpacing = 0,
				BackgroundColor = Color.Transparent,
				IsClippedToBounds = true,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				},
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
				},
			};

			#region TIMES

			// Column 0 holds the labels, column 1 the " + " sign, column 2 the duration picker and
			// column 3 the start and end pickers; the star widths 2:1:1 share what the Auto column
			// leaves.
			var timePickerGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) },
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) },
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
				},
				RowDefinitions = {
					new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) }
				},
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = margin
			};

			var labelStart = new LabelViewDefault(currentDesignStyleApp)
			{
				VerticalOptions = LayoutOptions.Center,
				Label =
				{
					Text = SpecificResourcesAccessor.GetString("start"),
					FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
					TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemSubtitleTextColor)
				}
			};

			var labelEnd = new LabelViewDefault(currentDesignStyleApp)
			{
				VerticalOptions = LayoutOptions.Center,
				Label =
				{
					Text = SpecificResourcesAccessor.GetString("end"),
					FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
					TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemSubtitleTextColor)
				}
			};

			string timeFormat = "HH:mm";
			// A new event starts from the day's default start and end times; an existing event
			// replaces both with its own hours and minutes below.
			var standardStartHour = eventsByDay.NewEventDefaultStartTime;
			var standardEndHour = eventsByDay.NewEventDefaultEndTime;

			int defaultStartHour = standardStartHour.Hours;
			int defaultStartMinute = standardStartHour.Minutes;
			int defaultEndHour = standardEndHour.Hours;
			int defaultEndMinute = standardEndHour.Minutes;

			if (selectedEvent != null)
			{
				defaultStartHour = selectedEvent.FromDate.Hour;
				defaultStartMinute = selectedEvent.FromDate.Minute;
				defaultEndHour = selectedEvent.ToDate.Hour;
				defaultEndMinute = selectedEvent.ToDate.Minute;
			}

			// The end hour is capped at 23 so the TimeSpan given to the end picker stays within
			// one day.
			defaultEndHour = Math.Min(defaultEndHour, 23);

			startTimePicker = new TimePickerExtended
			{
				HorizontalOptions = LayoutOptions.Start,
				Time = new TimeSpan(defaultStartHour, defaultStartMinute, 0),
				Format = timeFormat,
				Margin = timePickerMargin,
				IsEnabled = true
			};
			// Times are editable only on an editable page and only for an absence or when the day
			// allows changing from/to times; the end and duration pickers copy this state.
			startTimePicker.IsEnabled = !isReadOnly && (currentEventKind == EventKind.Absence || eventsByDay.CanModifyFromToTime);
			startTimePicker.PropertyChanged += (sender, e) =>
			{
				// Minutes are snapped to eventsByDay.TimeMinutePrecision. When snapping changes
				// the value, writing it back raises this handler again with the snapped time; that
				// second pass takes the else branch, so the duration and task refreshes run once,
				// on the final value.
				if (e.PropertyName != null && e.PropertyName == TimePicker.TimeProperty.PropertyName)
				{
					TimePicker picker = (TimePicker)sender;
					TimeSpan newTimeSpan = new TimeSpan(picker.Time.Hours, GetRoundedMinutes(picker.Time.Minutes, eventsByDay.TimeMinutePrecision), 0);

					if (newTimeSpan.TotalMinutes != picker.Time.TotalMinutes)
					{
						((TimePicker)sender).Time = newTimeSpan;
					}
					else
					{
						RefreshDurationPicker();
						RefreshTaskDuration();
					}
				}
			};
			endTimePicker = new TimePickerExtended
			{
				HorizontalOptions = LayoutOptions.Start,
				Time = new TimeSpan(defaultEndHour, defaultEndMinute, 0),
				Format = timeFormat,
				Margin = timePickerMargin,
				IsEnabled = startTimePicker.IsEnabled
			};
			// Same snap-then-refresh cycle as the start picker, applied to the end time.
			endTimePicker.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName != null && e.PropertyName == TimePicker.TimeProperty.PropertyName)
				{
					TimePicker picker = (TimePicker)sender;

					TimeSpan newTimeSpan = new TimeSpan(picker.Time.Hours, GetRoundedMinutes(picker.Time.Minutes, eventsByDay.TimeMinutePrecision), 0);

					if (newTimeSpan.TotalMinutes != picker.Time.TotalMinutes)
					{
						((TimePicker)sender).Time = newTimeSpan;
					}
					else
					{
						RefreshDurationPicker();
						RefreshTaskDuration();
					}
				}
			};

			var lblSum = new LabelViewDefault(currentDesignStyleApp)
			{
				VerticalOptions = LayoutOptions.Center,
				Label =
				{
					Text = " + ",
					FontSize = 15,
					TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemSubtitleTextColor)
				}
			};

			// The duration picker exists only when the day allows entering work time as a
			// duration; in this method it is touched only under this same condition.
			if (eventsByDay.WorkTimeInDurationAllowed)
			{
				durationTimePicker = new TimePickerExtended
				{
					HorizontalOptions = LayoutOptions.Start,
					Format = timeFormat,
					Margin = timePickerMargin,
					IsEnabled = startTimePicker.IsEnabled
				};

				// The picker is filled before its handler is attached, so this first fill does not
				// push a value back into the end picker.
				RefreshDurationPicker();


				durationTimePicker.PropertyChanged += (sender, e) =>
				{
					if (e.PropertyName != null && e.PropertyName == TimePicker.TimeProperty.PropertyName)
					{
						TimePicker picker = (TimePicker)sender;

						TimeSpan newTimeSpan = new TimeSpan(picker.Time.Hours, picker.Time.Minutes, 0);

						// The end is start plus duration, wrapped at midnight: a start of 22:00
						// (1320 minutes) plus 3:00 (180) gives 1500 % 1440 = 60, so the end
						// becomes 01:00. Its minutes are then snapped like the other pickers.
						TimeSpan newTimeSpanRounded = TimeSpan.FromMinutes((startTimePicker.Time.TotalMinutes + newTimeSpan.TotalMinutes) % 1440);
						newTimeSpanRounded = new TimeSpan(newTimeSpanRounded.Hours, GetRoundedMinutes(newTimeSpanRounded.Minutes, eventsByDay.TimeMinutePrecision), 0);

						// The end is written only when it differs in whole minutes; setting it
						// fires the end picker's handler, which calls RefreshDurationPicker, so
						// skipping equal values stops the two pickers from setting each other
						// again.
						if ((int)Math.Round(newTimeSpanRounded.TotalMinutes) != (int)Math.Round(endTimePicker.Time.TotalMinutes))
						{
							endTimePicker.Time = newTimeSpanRounded;
						}
					}
				};
			}

			// Children.Add takes left, right, top and bottom bounds, so each call fills one cell:
			// start on row 0, end on row 1, both pickers in column 3.
			timePickerGrid.Children.Add(labelStart, 0, 1, 0, 1);
			timePickerGrid.Children.Add(startTimePicker, 3, 4, 0, 1);
			timePickerGrid.Children.Add(labelEnd, 0, 1, 1, 2);
			timePickerGrid.Children.Add(endTimePicker, 3, 4, 1, 2);

			if (eventsByDay.WorkTimeInDurationAllowed)
			{
				timePickerGrid.Children.Add(lblSum, 1, 2, 1, 2);
				timePickerGrid.Children.Add(durationTimePicker, 2, 3, 1, 2);
			}

			eventDetailGrid.Children.Add(timePickerGrid, 0, 2);

			#endregion

			#region BREAK

			// The break grid is always built, even when it is not added to the layout, because the
			// all-day handler changes its visibility.
			pauseGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
				},
				RowDefinitions = {
					new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) }
				},
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = margin
			};

			var labelPause = new LabelViewDefault(currentDesignStyleApp)
			{
				VerticalOptions = LayoutOptions.Center,
				Label =
				{
					Text = SpecificResourcesAccessor.GetString("pause"),
					FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
					TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemSubtitleTextColor)
				}
			};

			pauseGrid.Children.Add(labelPause, 0, 1, 0, 1);

			pauseSwitch = new CustomSwitch
			{
				HorizontalOptions = LayoutOptions.Center,
				Margin = marginItem,
				IsEnabled = !isReadOnly
			};

			if (selectedEvent != null)
			{
				// Any non-zero WorkTimeKind turns the pause switch on. The Toggled handler that
				// hides the other sections is attached further down, so this starting value does
				// not run it.
				pauseSwitch.IsToggled = selectedEvent.WorkTimeKind == 0 ? false : true;
			}

			pauseGrid.Children.Add(pauseSwitch, 1, 2, 0, 1);

			// Without CanSelectBreak the row is kept out of the layout, yet the grid and switch
			// still exist for the handlers that use them.
			if (eventsByDay.CanSelectBreak)
			{
				eventDetailGrid.Children.Add(pauseGrid, 0, 1);
			}

			#endregion

			#region ALL DAY

			allDayGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
				},
				RowDefinitions =
				{
					new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}
				},
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = margin
			};

			var labelAllDay = new LabelViewDefault(currentDesignStyleApp)
			{
				VerticalOptions = LayoutOptions.Center,
				Label =
				{
					Text = SpecificResourcesAccessor.GetString("allDay"),
					FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
					TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemSubtitleTextColor)
				}
			};

			allDayGrid.Children.Add(labelAllDay, 0, 1, 0, 1);

			allDaySwitch = new CustomSwitch
			{
				HorizontalOptions = LayoutOptions.Center,
				Margin = marginItem,
				IsEnabled = !isReadOnly
			};

			// Turning all-day on replaces the times with the standard start plus the day's
			// expected total time and hides the time and break rows; turning it off restores the
			// starting times and shows the time row again.
			allDaySwitch.Toggled += (s, e) =>
			{
				if (allDaySwitch.IsToggled)
				{
					var netoHours = eventsByDay.DayExpectedTotalTime.TotalHours;

					// Worked example: 8.5 expected hours gives hour 8 and minutes 30; with a
					// standard start of 07:30 the end is ((7 + 8) * 60 + 30 + 30) % 1440 = 960,
					// that is 16:00. Any fraction of a minute is dropped by the int cast.
					var hour = (int) Math.Floor(netoHours);
					var minutes = (int) ((netoHours - hour) * 60);

					startTimePicker.Time = new TimeSpan(standardStartHour.Hours, standardStartHour.Minutes, 0);
					// The end is the standard start plus the expected time. Minutes are carried
					// into the hours first, then the result wraps at 24 hours.
					endTimePicker.Time = TimeSpan.FromMinutes(((standardStartHour.Hours + hour) * 60 + standardStartHour.Minutes + minutes) % 1440);

					timePickerGrid.IsVisible = false;
					pauseGrid.IsVisible = false;

					CheckAndApplyDefaultTravelTime();
				}
				else
				{
					// The starting values are the selected event's own times when one exists,
					// otherwise the day's defaults, with the end hour already capped at 23.
					startTimePicker.Time = new TimeSpan(defaultStartHour, defaultStartMinute, 0);
					endTimePicker.Time = new TimeSpan(defaultEndHour, defaultEndMinute, 0);

					timePickerGrid.IsVisible = true;
					// The break row comes back only for work-time events, not for absences.
					pauseGrid.IsVisible = currentEventKind == EventKind.WorkTime;
				}

				// Both branches change the times, so the task duration and the bonus picker's
				// visibility are recomputed afterwards.
				RefreshTaskDuration();
				DisplayOrHideBonusDefinitionPicker();
			};

			// Applies the switch's starting state to the time row, since the Toggled handler
			// reacts only to later changes.
			if (allDaySwitch.IsToggled)
			{
				timePickerGrid.IsVisible = false;
			}

			allDayGrid.Children.Add(allDaySwitch, 1, 2, 0, 1);

			eventDetailGrid.Children.Add(allDayGrid, 0, 0);

			#endregion

			#region PROJECT

			// Column 0 shows the chosen project and column 1 is sized to the arrow image plus 10;
			// row 1 holds the furniture shortcut.
			projectGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
					// Arrow
					new ColumnDefinition {Width = new GridLength(imageHeight + 10, GridUnitType.Absolute)},
				},
				RowDefinitions =
				{
					new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
					new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}
				},
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = margin
			};

			// This list is the picker opened by tapping the project label; its view is built and
			// filled from projectsList further down.
			projectsPickerList = new PickerList(currentDesignStyleApp, true, true, true, 70);

			projectPickerEditor = new LabelExtendedViewDefault(3, currentDesignStyleApp)
			{
				HeightRequest = 70,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(10, 0),
				Label = {FontSize = 14, FontAttributes = FontAttributes.Bold, Text = ObvaDexManager.PickerSelector(eventsByDay.ProjectLabel)}
			};

			projectPickerEditor.Label.VerticalOptions = LayoutOptions.CenterAndExpand;

			UiHelper.ApplyFontFamily(projectPickerEditor.Label, "muli_semibold.ttf");

			// On a read-only page the label gets no tap recognizer, so the project cannot be
			// changed from here.
			if (!isReadOnly)
			{
				projectPickerEditor.GestureRecognizers.Add(ProjectsPickerOpen());
			}

			var arrowProjectsSelectImg = new Image
			{
				HeightRequest = imageHeight,
				WidthRequest = imageHeight,
				Margin = new Thickness(0),
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Aspect = Aspect.AspectFit,
				Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)ObvaDexIconsPagesIndexEnum.IconArrowDown),
				IsEnabled = !isReadOnly
			};

			var arrowProjectsSelectTap = new TapGestureRecognizer();
			// The arrow opens the project search overlay rather than the picker list.
			// searchProjectGridLayout and searchProjectList are created by
			// CreateSearchProjectLayout at the end of this method, before the page can receive a
			// tap; the list scrolls to its first entry when it has one.
			arrowProjectsSelectTap.Tapped += (sender, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap()) { return; }

				// Search button clicked
				if (!isReadOnly)
				{
					searchProjectGridLayout.IsVisible = true;
					if (searchProjectList.Count > 0) { searchProjectListView.ScrollTo(searchProjectList[0], ScrollToPosition.MakeVisible, false); }
				}
			};
			arrowProjectsSelectImg.GestureRecognizers.Add(arrowProjectsSelectTap);

			// A verified and locked day hides the arrow even when the page is editable.
			if (eventsByDay.IsVerifiedAndLocked) { arrowProjectsSelectImg.IsVisible = false; }

			projectGrid.Children.Add(projectPickerEditor, 0, 1, 0, 1);
			projectGrid.Children.Add(arrowProjectsSelectImg, 1, 2, 0, 1);

			projectsPickerListView = projectsPickerList.BuildView();

			projectsPickerList.DefineSource(projectsList);

			// Removing each handler before adding it keeps exactly one subscription per event on
			// this list.
			projectsPickerList.OkClicked -= ProjectsPickerListOkClicked;
			projectsPickerList.OkClicked += ProjectsPickerListOkClicked;
			projectsPickerList.CancelClicked -= ProjectsPickerListCancelClicked;
			projectsPickerList.CancelClicked += ProjectsPickerListCancelClicked;


			// For an existing event its project id is looked up in projectsList, with -1 meaning
			// no project. selectedProject takes the lookup result even when nothing matches, which
			// leaves it null.
			if (selectedEvent != null && selectedEvent.SelectedProject != null)
			{
				int projectId = selectedEvent.SelectedProject.Id;
				if (projectId != -1)
				{
					PickerItem pickerItemWithThisProject = projectsList.Where(p => p.ItemId == projectId).FirstOrDefault();
					selectedProject = pickerItemWithThisProject;
					if (pickerItemWithThisProject != null)
					{
						projectPickerEditor.Label.Text = pickerItemWithThisProject.ItemText;
					}
				}
			}
			else
			{
				// For a new event, the project of the last Normal work-time entry in allEvents is
				// proposed, so the new entry starts with the project of the latest normal one.
				var selectedEventPriorToOpenedOne = allEvents.Where(e => e.WorkTimeKind == (int)WelvaVan.DataObjects.Enums.WorkTimeKindEnum.Normal).LastOrDefault();
				if (selectedEventPriorToOpenedOne != null && selectedEventPriorToOpenedOne.SelectedProject != null)
				{
					int projectId = selectedEventPriorToOpenedOne.SelectedProject.Id;
					PickerItem pickerItemWithThisProject = projectsList.Where(p => p.ItemId == projectId).FirstOrDefault();
					if (pickerItemWithThisProject != null)
					{
						selectedProject = pickerItemWithThisProject;
						projectPickerEditor.Label.Text = pickerItemWithThisProject.ItemText;
					}
				}

				// When a project is required (project management on, empty selection not allowed),
				// none was found and projectsList has exactly two entries, the last entry is
				// selected automatically.
				if (!eventsByDay.NoProjectManagement && !eventsByDay.EmptyProjectSelectionAllowed && selectedProject == null && projectsList.Count == 2)
				{
					PickerItem selectedProjectItem = projectsList.Last();
					selectedProject = selectedProjectItem;
					projectPickerEditor.Label.Text = selectedProjectItem.ItemText;
				}
			}

			var furnitureStck = new StackLayoutDefault
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.End,
				Margin = new Thickness(0, 0, 5, 0),
				Padding = 0,
				Spacing = 5
			};

			// Visibility is decided once here: it needs furniture rights, a project chosen at
			// build time and an editable page.
			openFurnitureButton = new Image
			{
				HeightRequest = iconImageHeight,
				WidthRequest = iconImageHeight,
				Margin = new Thickness(0),
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Start,
				Aspect = Aspect.AspectFit,
				Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)ObvaDexIconsPagesIndexEnum.GotoFurniture),
				IsVisible = eventsByDay.CanUserManageFurnitures && selectedProject != null && !isReadOnly
			};

			var openFurnitureTap = new TapGestureRecognizer();
			// Hands the selected project's id, the page's content height and the day to the
			// furniture page through ObvaDexManager's shared instance and a static field, then
			// pushes that page. The handler expects selectedProject to be set.
			openFurnitureTap.Tapped += async (sender, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap()) { return; }

				ObvaDexManager.Instance().SelectedProjectIdInFurniture = selectedProject.ItemId;
				ObvaDexManager.Instance().LayoutFullHeight = Content.Height;
				FurnitureObvaDex.CurrentDefaultDate = selectedDayTime.Date;
				Page furntitureEventsPage = new FurnitureObvaDex(
					DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent,
						"obvadex.furnituresbyproject", false).Element
					, false);

				furntitureEventsPage.Title = UiHelper.FormatBarTitle(selectedProject.ItemText, currentDesignStyleApp);

				await NavigationState.NavigationPage.Navigation.PushAsync(furntitureEventsPage);
			};
			openFurnitureButton.GestureRecognizers.Add(openFurnitureTap);

			furnitureStck.Children.Add(openFurnitureButton);

			// Spans both columns of row 1, with the icon stack pushed to the right end.
			projectGrid.Children.Add(furnitureStck, 0, 2, 1, 2);

			// Turning the break on hides the project, all-day, task and task-comment sections;
			// turning it off shows them again, with all-day only when NewEventFullDayAllowed and
			// travel time only when it is active and linked to work time. travelTimeGrid is set by
			// PrepareTravelTimeGrid later in this method, before the switch can be toggled.
			pauseSwitch.Toggled += (object sender, ToggledEventArgs e) => {
				projectGrid.IsVisible = !pauseSwitch.IsToggled;
				allDayGrid.IsVisible = !pauseSwitch.IsToggled && eventsByDay.NewEventFullDayAllowed;
				travelTimeGrid.IsVisible = !pauseSwitch.IsToggled && eventsByDay.TravelTimeActive && eventsByDay.TravelTimeLinkedToWorkTime;

				// These two containers come from other Prepare methods and are checked for null
				// before use.
				if (taskGridContainer != null)
				{
					taskGridContainer.IsVisible = !pauseSwitch.IsToggled;
				}

				if (infoCommentByTaskStack != null)
				{
					infoCommentByTaskStack.IsVisible = !pauseSwitch.IsToggled;
				}

				DisplayOrHideBonusDefinitionPicker();
			};

			// With NoProjectManagement the project row is left out, but projectGrid is still built
			// because the break handler sets its visibility.
			if (!eventsByDay.NoProjectManagement)
			{
				eventDetailGrid.Children.Add(projectGrid, 0, 3);
			}

			#endregion

			#region ABSENCES

			absenceGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
				},
				RowDefinitions =
				{
					new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}
				},
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = margin
			};

			// Items are the values of absencesList, and the selected index is the key's position
			// in the Keys list, so this relies on Keys and Values enumerating in matching order. A
			// new event shows a prompt title, an existing one a dash.
			absencePicker = new Picker
			{
				Title = selectedEvent != null ? "-" : SpecificResourcesAccessor.GetString("selectAbsence"),
				ItemsSource = absencesList.Values.Cast<string>().ToList(),
				ItemDisplayBinding = new Binding("."),
				TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemTitleTextColor),
				TitleColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemTitleTextColor),
				Margin = marginItem
			};
			absencePicker.IsEnabled = !isReadOnly;

			absenceGrid.Children.Add(absencePicker, 0, 1, 0, 1);


			if (selectedEvent != null && selectedEvent.SelectedAbsence != null)
			{
				int absenceId = selectedEvent.SelectedAbsence.Id;
				// An id of -1 keeps the dash title and no selection; an id missing from the keys
				// gives IndexOf -1, which leaves nothing selected.
				if (absenceId != -1)
				{
					absencePicker.Title = (string)absencesList[absenceId];
					absencePicker.SelectedIndex = absencesList.Keys.Cast<int>().ToList().IndexOf(absenceId);
				}
			}

			eventDetailGrid.Children.Add(absenceGrid, 0, 4);

			#endregion

			eventDetailGrid.Children.Add(PrepareTravelTimeGrid(margin), 0, 5);

			#region BONUS-DEFINITION

			bonusDefinitionPicker = new Picker
			{
				Title = eventsByDay.BonusLabel,
				ItemsSource = bonusDefinitionsList.Values.Cast<string>().ToList(),
				ItemDisplayBinding = new Binding("."),
				TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemTitleTextColor),
				TitleColor = DesignStyleHelper.ConvertFromHex(currentDesignStyleApp.List.ItemTitleTextColor),
				Margin = marginItem
			};
			bonusDefinitionPicker.IsEnabled = !isReadOnly;
			// Shown only when the day has bonus definitions; DisplayOrHideBonusDefinitionPicker is
			// called again from the all-day and break handlers.
			bonusDefinitionPicker.IsVisible = (eventsByDay.BonusDefinitions != null && eventsByDay.BonusDefinitions.Count > 0);

			if (bonusDefinitionsList.Count > 0)
			{
				// The first bonus definition is the default; an existing event's own
				// BonusDefinition overrides it, and -1 leaves the picker without a selection.
				int bonusDefinitionToSelect = eventsByDay.BonusDefinitions[0].BonusTimeId;
				if (selectedEvent != null)
				{
					if (selectedEvent.BonusDefinition != null)
					{
						bonusDefinitionToSelect = selectedEvent.BonusDefinition.Value;
					}
				}

				if (bonusDefinitionToSelect != -1)
				{
					bonusDefinitionPicker.SelectedIndex =
						bonusDefinitionsList.Keys.Cast<int>().ToList().IndexOf(bonusDefinitionToSelect);
				}
			}

			eventDetailGrid.Children.Add(bonusDefinitionPicker, 0, 6);

			#endregion

			eventDetailGrid.Children.Add(PrepareOtherEmployeedGrid(margin), 0, 7);

			#region TASKS

			// Children are placed by their row index, not by the order of these calls, so the task
			// comments end up in row 10, below the tasks in row 8.
			eventDetailGrid.Children.Add(PrepareInfoCommentForTasksContainer(margin), 0, 10);

			eventDetailGrid.Children.Add(PrepareTaskGrid(margin), 0, 8);

			#endregion

			#region INFO-COMMENT

			eventDetailGrid.Children.Add(PrepareInfoCommentGrid(margin), 0, 9);

			#endregion

			generalGrid.Children.Add(eventDetailGrid, 0, 1);

			#region Expenses

			// The expenses grid is built with a single row one unit high, so as built here it
			// takes almost no space.
			expenseGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
				},
				RowDefinitions = {
					new RowDefinition() { Height = new GridLength(1, GridUnitType.Absolute) }
				},
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = margin
			};

			generalGrid.Children.Add(expenseGrid, 0, 2);

			#endregion

			#region SCROLL-VIEW-AND-BUTTON-SAVE

			// Only the content scrolls; the button bar added to row 1 of the root grid stays fixed
			// below it.
			var scrollCenterView = new ScrollView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Fill,
				Content = generalGrid
			};

			generalGridLayout.Children.Add(scrollCenterView, 0, 0);

			// Bottom bar: delete on the left, save on the right; on iOS a bottom margin of 20 is
			// added.
			Grid grid = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = currentDesignStyleApp.PaddingPlatform,
				ColumnSpacing = 0,
				RowSpacing = 0,
				BackgroundColor = Color.Transparent,
				IsClippedToBounds = true,
				Margin = new Thickness(0, 0, 0, Device.RuntimePlatform == "iOS" ? 20 : 0),
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				},
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
				},
			};

			var saveButton = new ButtonViewDefault(currentDesignStyleApp)
			{
				Button =
				{
					Text = SpecificResourcesAccessor.GetString("save"),
					TextColor = colorButtonFont,
					FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
					BackgroundColor = colorButtonBack
				}
			};
			// Sends the event only after the asynchronous validation succeeds; PrepareForSending
			// runs first, then SendModifiedEvent with false, where the delete handler passes true.
			saveButton.Button.Clicked += async (sender, e) =>
			{
				if (!DoubleTapChecker.CheckDoubleTap()) { return; }

				if (await ValidateBeforeSending())
				{
					PrepareForSending();
					SendModifiedEvent(false);
				}
			};

			// Only an existing event can be deleted, and the delete icon is added only on an
			// editable page.
			if (selectedEvent != null)
			{

				var deleteButton = new Image
				{
					HeightRequest = iconImageHeight,
					WidthRequest = iconImageHeight,
					Margin = new Thickness(marginItem.Left + 10, marginItem.Top, marginItem.Right, marginItem.Bottom),
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Start,
					Aspect = Aspect.AspectFit,
					Source = ObvaDexManager.GetImageSourceFromPicturePageIndex((int)ObvaDexIconsPagesIndexEnum.IconDelete)
				};

				var deleteEvent = new TapGestureRecognizer();
				// Asks for confirmation first; on OK the event is prepared and sent with true, the
				// same two calls the save button makes.
				deleteEvent.Tapped += async (sender, args) =>
				{
					if (!DoubleTapChecker.CheckDoubleTap()) { return; }

					string message = SpecificResourcesAccessor.GetString("confirmDelete");
					if (await NavigationState.NavigationPage.DisplayAlert(
						GlobalResources.GeneralInformation,
						message,
						GlobalResources.Ok,
						GlobalResources.Cancel)
					)
					{
						PrepareForSending();
						SendModifiedEvent(true);
					}
				};

				deleteButton.GestureRecognizers.Add(deleteEvent);

				if (!isReadOnly)
				{
					grid.Children.Add(deleteButton, 0, 0);
				}

			}

			// A read-only page shows neither save nor delete, so the bottom row stays empty.
			if (!isReadOnly)
			{
				grid.Children.Add(saveButton, 1, 0);
			}

			generalGridLayout.Children.Add(grid, 0, 1);

			#endregion

			// The search overlays are built last; the arrow tap above uses the project search
			// fields, and the other-employees overlay is made only when that feature is active.
			CreateSearchProjectLayout();
			if (otherEmployeesActive) { CreateSearchOtherEmployeesLayout(); }

			return generalGridLayout;
		}

		#endregion
	}
}
