/*
 * Provides the Android view for an extended, nullable date picker. The constructor blocks keyboard
 * entry, hooks focus changes, mirrors IsEnabled and renders the current value once. A set date is
 * shown as formatted text in the original colour; with no date, the placeholder is set as the text
 * and the colour becomes transparent. A touch down or gaining focus opens a DatePickerDialog
 * seeded with the stored date or today. Its confirm button writes the date back and its optional
 * clear button empties it. DisconnectHandler unhooks the focus handler and disposes any open
 * dialog.
 */
using Android.App;
using Android.Content;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Media;
using Microsoft.Maui.Platform;
using MobileApp.Logic.Utils;
using MobileApp.PlatformControls;
using MobileApp.PlatformControls.Enums;
using MobileApp.Translations;
using MobileApp.Ui.Extendeds;
using MobileApp.Ui.Helpers;
using AndroidX.Core.App;
using ColorVisibilityPicker = MobileApp.Ui.Extendeds.ColorVisibilityPicker;
using View = Android.Views.View;
using Color = Android.Graphics.Color;
using TextChangedEventArgs = Android.Text.TextChangedEventArgs;

namespace MobileApp.Platforms.Android.Handlers
{
    public class ExtendedMauiDatePickerAndroid : MauiDatePicker, View.IOnClickListener
    {
        DatePickerDialog dialog;

        MauiDatePicker mauiDatePicker;
        IExtendedDatePicker extendedDatePicker;


        /// <summary>
        /// The original text colour is captured on the first refresh, before the transparent colour
        /// can be applied, so later refreshes can restore the real colour.
        /// </summary>
        bool originalTextColorInitialized = false;

        Color originalTextColor;
        Color hiddenTextColor = Color.Transparent;

        public ExtendedMauiDatePickerAndroid(Context context) : base(context)
        {
        }

        public ExtendedMauiDatePickerAndroid(MauiDatePicker mauiDatePicker, IExtendedDatePicker extendedDatePicker) : base(mauiDatePicker.Context)
        {
            this.extendedDatePicker = extendedDatePicker;
            this.mauiDatePicker = mauiDatePicker;
            // With no key listener the text cannot be typed; the dialog is the only way the value
            // changes.
            mauiDatePicker.KeyListener = null;

            mauiDatePicker.FocusChange += OnPickerFocusChange;
            mauiDatePicker.Enabled = extendedDatePicker.IsEnabled;
            mauiDatePicker.TextChanged += MauiDatePicker_TextChanged;

            // Renders the initial date or placeholder straight away, using the same path as a
            // NullableDate property change.
            UpdateValue(this.mauiDatePicker, "NullableDate");
        }

        private void MauiDatePicker_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Every down event opens the dialog, and the event is still passed to the base class
            // afterwards.
            if (e.Action is MotionEventActions.Down)
            {
                OnPickerClick(null, null);
            }

            return base.OnTouchEvent(e);
        }

        public void PlatformViewReady(MauiDatePicker mauiDatePickerReference)
        {
            RefreshDisplay(mauiDatePickerReference);
        }

        public void UpdateValue(MauiDatePicker mauiDatePickerReference, string property)
        {
            // Only these three property names trigger a redraw; any other name is ignored.
            if (property == "NullableDate" ||
                property == "Date" ||
                property == "Format")

                RefreshDisplay(mauiDatePickerReference);
        }

        private void RefreshDisplay(MauiDatePicker mauiDatePickerReference)
        {
            if (!originalTextColorInitialized)
            {
                originalTextColor = new Color(mauiDatePickerReference.CurrentTextColor);
                originalTextColorInitialized = true;
            }

            // NullableDate decides between showing the date and showing the placeholder. The
            // displayed text itself comes from Date formatted with Format.
            if (extendedDatePicker.NullableDate.HasValue)
            {
                mauiDatePickerReference.SetTextColor(originalTextColor);

                mauiDatePickerReference.Text = extendedDatePicker.Date?.ToString(extendedDatePicker.Format);
                mauiDatePickerReference.Invalidate();
            }
            else
            {
                mauiDatePickerReference.SetTextColor(hiddenTextColor);


                mauiDatePickerReference.Text = extendedDatePicker.PlaceHolder;

                mauiDatePickerReference.Invalidate();
            }
        }

        public void DisconnectHandler(MauiDatePicker platformView)
        {
            if (platformView != null)
            {
                platformView.Click -= OnPickerClick;
                platformView.FocusChange -= OnPickerFocusChange;

                if (dialog != null)
                {
                    // Hides and disposes a dialog that is still open, so it does not outlive the
                    // view.
                    dialog.Hide();
                    dialog.Dispose();
                    dialog = null;
                }
            }
        }

        private void OnPickerFocusChange(object sender, FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                ShowDatePicker();
            }
        }

        public PickerKindEnum NativePickerKind { get; set; }
        public string NativePlaceHolder { get; set; }
        public DateTime? NativeNullableDate { get; set; }
        public bool NativeIsNullable { get; set; }
        private void OnPickerClick(object sender, EventArgs e)
        {
            ShowDatePicker();
        }

        private void SetDate(DateTime date)
        {
            mauiDatePicker.Text = date.ToString(extendedDatePicker.Format);
            extendedDatePicker.Date = date;
        }

        private void ShowDatePicker()
        {
            // Android's dialog uses months numbered from zero, so one is subtracted. For example,
            // March (3) is passed as 2. Each part falls back to today separately when Date is
            // null.
            CreateDatePickerDialog(
                extendedDatePicker.Date?.Year ?? DateTime.Today.Year,
                (extendedDatePicker.Date?.Month ?? DateTime.Today.Month) - 1,
                extendedDatePicker.Date?.Day ?? DateTime.Today.Day);

            dialog.Show();
        }

        private void CreateDatePickerDialog(int year, int month, int day)
        {
            // The dialog callbacks use this cast result directly, so extendedDatePicker must be an
            // ExtendedDatePicker.
            var view = extendedDatePicker as MobileApp.PlatformControls.ExtendedDatePicker;

            // Each call builds a new dialog and replaces the field. The date-set callback writes
            // the picked date, clears the element's focused state and the native focus, then drops
            // the dialog reference.
            dialog = new DatePickerDialog(Context, (o, e) =>
            {
                view.Date = e.Date;

                ((IElementController)view).SetValueFromRenderer(VisualElement.IsFocusedProperty, false);

                mauiDatePicker.ClearFocus();

                dialog = null;
            }, year, month, day);

            // The confirm button sets the format to "dd.MM.yyyy" before SetDate, so the text uses
            // that format. It then calls AssignValue and clears focus the same way as the date-set
            // callback.
            dialog.SetButton(GlobalResources.DateDialogConfirm, (sender, e) =>
            {
                extendedDatePicker.Format = "dd.MM.yyyy";

                SetDate(dialog.DatePicker.DateTime);
                extendedDatePicker.AssignValue();

                ((IElementController)view).SetValueFromRenderer(VisualElement.IsFocusedProperty, false);

                mauiDatePicker.ClearFocus();

                dialog = null;
            });

            // The clear button is added only for nullable pickers. It calls ClearDate and does not
            // clear focus or the dialog reference.
            if (view.IsNullable)
            {
                dialog.SetButton2(GlobalResources.DateDialogClear, (sender, e) =>
                {
                    extendedDatePicker.ClearDate();
                });
            }
        }
    }
}
