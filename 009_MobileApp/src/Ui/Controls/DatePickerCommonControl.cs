using Mopups.Services;
using MobileApp.Ui.Helpers;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.CustomEventArgs;
using MobileApp.Logic;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Pages;
using System.Globalization;
using Microsoft.Maui.Graphics;
using MobileApp.PlatformControls;
using Diacritics.Extensions;
#if ANDROID
using Android.Content;
#endif
using MobileApp.Ui.Defaults;

namespace MobileApp.Ui.Controls;
public class DatePickerCommonControl : ContentView, IDisposable
{
    private bool isDateNullable;
    private DesignStylePage currentDesignStyleApp;
    private Button? clearDateButton;
    private bool isDisposed;

    private PickerDateModal? pickerDatePopup;
    private View? pickerDatePopupView;
    private bool popupDisplayed;

    private ExtendedDatePicker? datePicker;
    private DateTime? originalDate;
    private EntryContainerDefault? datePickerTarget;

    public EntryContainerDefault? PickerDateEntry { get; private set; }

    public DateTime? CurrentDate
    {
        // The entry text is the only store of the date, so reading parses the displayed text each
        // time. Without an entry (first constructor) this is always null and setting it does
        // nothing.
        get => PickerDateEntry != null ? DateValueFromText(PickerDateEntry) : null;
        set
        {
            // Writes the same invariant "dd.MM.yyyy" format the getter parses. Setting this raises
            // no DateChanged.
            if (PickerDateEntry != null)
                PickerDateEntry.EntryDefault.Text = value != null ? ((DateTime)value).ToString("dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
        }
    }
    public event EventHandler<NullableDateChangedEventArgs>? DateChanged;



    public DatePickerCommonControl(bool isDateNullable, Grid mainGrid)
    {
        DatePickerCommonControlInitialize(isDateNullable, mainGrid);
    }

    public DatePickerCommonControl(bool isDateNullable, DateTime? currentDate, Grid mainGrid, bool fillHorizontal)
    {
        DatePickerCommonControlInitialize(isDateNullable, mainGrid);

        //Creating Date Picker Entry
        Color backgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Button.BackgroundColor);
        Color buttonTextColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Button.TextColor);

        //Check where primary button color is bright or dark
        Color darkColor = backgroundColor.GetLuminosity() < 0.5f ? backgroundColor : buttonTextColor;

        PickerDateEntry = new EntryContainerDefault(currentDesignStyleApp)
        {
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Start,
            Margin = new Thickness(0, 10),
            WidthRequest = UiHelper.DeviceOnPlatform<int>(130, 110)
        };

        // Removing first keeps exactly one subscription.
        PickerDateEntry.EntryDefault.Focused -= PickerDateEntry_Focused;
        PickerDateEntry.EntryDefault.Focused += PickerDateEntry_Focused;

        //Creating Clear Date button with label
        clearDateButton = new Button()
        {
            HeightRequest = 35,
            WidthRequest = 35,
            Padding = 0,
            Margin = 0,
            BackgroundColor = Colors.Transparent,
            ImageSource = new FontImageSource()
            {
                FontFamily = "FA-Solid",
                Glyph = "×",
                Size = 20,
                Color = darkColor
            }
        };

        // Clearing only empties the text. DateChanged is never raised for it.
        clearDateButton.Clicked += (s, e) => { PickerDateEntry.EntryDefault.Text = string.Empty; };
        PickerDateEntry.EntryDefault.TextChanged += (object? sender, TextChangedEventArgs args) => { ShowHideClearButton(); };

        ShowHideClearButton();

        //Number picker controls horizontal layout
        Grid contaner = new()
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
            },
            RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) } }
        };

        if (fillHorizontal)
        {
            // A star column takes the spare width, so the entry and button keep their auto widths
            // at the start.
            contaner.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        }

        contaner.Add(PickerDateEntry, 0, 0);
        if (isDateNullable)
            contaner.Add(clearDateButton, 1, 0);

        // Set after the TextChanged handler is attached, so the clear button's visibility follows
        // the initial date.
        CurrentDate = currentDate;

        Content = contaner;
    }

    public void DatePickerCommonControlInitialize(bool isDateNullable, Grid mainGrid)
    {
        currentDesignStyleApp = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
        this.isDateNullable = isDateNullable;
        PreparePickerControls(mainGrid, this.isDateNullable);
    }

    public void PreparePickerControls(Grid mainGrid, bool isDateNullable)
    {
        //On iOS, we will show a custom popup picker, and on Android, we will show the native Picker
        if (LogicHelper.IsCurrentPlatformAndroid)
        {
            // Created only once, so repeated calls do not add a second picker to the grid.
            if (datePicker == null)
            {
                datePicker = new ExtendedDatePicker()
                {
                    Format = "D",
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 17,
                    IsVisible = false,
                    IsEnabled = true
                };

                datePicker.DialogDismissed += DatePicker_DialogDismissed;

                // The hidden picker spans every row and column of the host grid. It must be in the
                // visual tree to get a handler, which the Android path needs to open the dialog.
                mainGrid.AddWithSpan(datePicker, 0, 0, mainGrid.RowDefinitions.Count, mainGrid.ColumnDefinitions.Count);
            }
        }
        else
        {
            if (pickerDatePopup == null)
            {
                DesignStylePage currentDesignStyle = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
                pickerDatePopup = new(currentDesignStyle, false, isDateNullable);

                //Only completely remove subscription, and confront cases of multiple subscriptions
                pickerDatePopup.OkClicked -= PickerDatePopupOkClicked;
                pickerDatePopup.OkClicked += PickerDatePopupOkClicked;

                pickerDatePopup.CancelClicked -= PickerDatePopupCancelClicked;
                pickerDatePopup.CancelClicked += PickerDatePopupCancelClicked;
            }
        }
    }

    private void ShowHideClearButton() => UiHelper.BeginInvokeOnMainThreadSafe(() =>
    {
        if (clearDateButton != null)
        {
            clearDateButton.IsVisible = !string.IsNullOrEmpty(PickerDateEntry?.EntryDefault?.Text);
        }
    });

    public bool OnBackButtonPressed()
    {
        if (popupDisplayed)
        {
            // Routes the back button to the same cancel path. The event args are not read there.
            // Returning true marks the press as handled only while the popup is shown.
            PickerDatePopupCancelClicked(null, null!);
            return true;
        }

        return false;
    }

    #region Dispose
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Repeat calls do nothing.
        if (isDisposed) return;

        if (PickerDateEntry != null)
            PickerDateEntry.EntryDefault.Focused -= PickerDateEntry_Focused;

        if (pickerDatePopup != null)
        {
            pickerDatePopup.OkClicked -= PickerDatePopupOkClicked;
            pickerDatePopup.CancelClicked -= PickerDatePopupCancelClicked;
        }

        pickerDatePopup = null;
        pickerDatePopupView = null;
        popupDisplayed = false;

        if (datePicker != null)
            datePicker.DialogDismissed -= DatePicker_DialogDismissed;

        datePicker = null;

        originalDate = null;
        datePickerTarget = null;

        isDisposed = true;
    }
    #endregion

    #region PickerDatePopup actions
    private void PickerDatePopupOkClicked(object? sender, EventArgs e)
    {
        //Dismissing of the modal according to user's selection. modal may not dismiss straight away with await when it is displayed by navigation (.Navigation.PopModalAsync)
        UiHelper.BeginInvokeOnMainThreadSafe(async () =>
        {
            popupDisplayed = false;
            await MopupService.Instance.PopAsync();
        });

        // The pop is only queued above, so the popup's date is still readable here.
        DateTime? newDate = pickerDatePopup!.CurrentDate;

        var target = datePickerTarget;
        if (target != null)
        {
            target.EntryDefault.Text = TextValueFromDate(newDate);
            target.EntryDefault.Unfocus();
        }

        // The sender is the target entry and may be null.
        DateChanged?.Invoke(target, new(originalDate, newDate));

        datePickerTarget = null;
    }

    private void PickerDatePopupCancelClicked(object? sender, EventArgs e)
    {
        UiHelper.BeginInvokeOnMainThreadSafe(async () =>
        {
            popupDisplayed = false;
            await MopupService.Instance.PopAsync();

            //I can't think of a better unfocus solution, it is simpler than explicitly telling field to unfocus by using Handlers
            datePickerTarget?.EntryDefault.Unfocus();
            datePickerTarget = null;
        });
    }
    #endregion

    #region DateTime Picker actions
    private void PickerDateEntry_Focused(object? sender, FocusEventArgs e)
    {
        UiHelper.BeginInvokeOnMainThreadSafe(async () =>
        {
            //Remembering original date
            datePickerTarget = PickerDateEntry;
            // Captured before the picker opens, so DateChanged can report the previous value.
            originalDate = DateValueFromText(PickerDateEntry);
            await OpenCalendarPicker(originalDate, e);
        });
    }

    public async Task OpenCalendarPicker(DateTime? date, FocusEventArgs e)
    {
        if (LogicHelper.IsCurrentPlatformiOS)
        {
            PopupPageDefault popupPage = new("#00000080");

            pickerDatePopupView = pickerDatePopup!.BuildView();
            popupPage.Content = pickerDatePopupView;

            pickerDatePopup.DefineCurrentDate(date);

            popupDisplayed = true;

            //No animation seems better in this context
            await MopupService.Instance.PushAsync(popupPage, false);
        }
        else
        {
            //Android Date Picker is opened right away as an independent dialog,
            //so we store the previous Date in OriginalDate property,
            //and raise DateChanged only when the dialog was not cancelled
            datePicker!.Date = date ?? DateTime.Now.Date;
            // Clearing WasCancelled stops an earlier cancel from suppressing this dialog's
            // confirmation.
            datePicker.OriginalDate = datePicker.Date;
            datePicker.WasCancelled = false;

            //Performing a click on the hidden native view opens the picker dialog
#if ANDROID
            if (datePicker.Handler?.PlatformView is AndroidX.AppCompat.Widget.AppCompatEditText nativeEditText)
                nativeEditText.PerformClick();
#endif
        }

        // Only hides the keyboard when focus event args were passed.
        if (e != null)
            await UiHelper.ForceHideKeyboard(e);
    }

    private void DatePicker_DialogDismissed()
    {
        //Raise the event only when the dialog was confirmed, not on Cancel click
        var target = datePickerTarget;
        // On cancel the entry text is left unchanged and no event is raised.
        if (!datePicker!.WasCancelled)
        {
            if (target != null)
            {
                target.EntryDefault.Text = TextValueFromDate(datePicker.Date);
            }

            DateChanged?.Invoke(target, new(originalDate, datePicker.Date));
        }

        //I can't think of a better unfocus solution, it is simpler than explicitly telling field to unfocus by using Handlers
        if (target != null)
            target.EntryDefault.Unfocus();

        // Cleared so a later dismissal is not applied to a stale entry.
        datePickerTarget = null;
    }
    #endregion

    #region Utilities
    private static DateTime? DateValueFromText(EntryContainerDefault entry)
    {
        // Parses fixed positions of "dd.MM.yyyy": "07.03.2024" gives year 2024 from index 6, month
        // 3 from index 3 and day 7 from index 0. Empty text gives null. Text in any other shape
        // throws, so the entry must only ever receive text from TextValueFromDate or the
        // CurrentDate setter.
        return string.IsNullOrEmpty(entry.EntryDefault.Text) ? ((DateTime?)null) : new DateTime(Convert.ToInt32(entry.EntryDefault.Text.Substring(6, 4)), Convert.ToInt32(entry.EntryDefault.Text.Substring(3, 2)), Convert.ToInt32(entry.EntryDefault.Text.Substring(0, 2)));
    }

    private static string TextValueFromDate(DateTime? date)
    {
        return date == null ? string.Empty : ((DateTime)date).ToString("dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture);
    }
    #endregion
}
