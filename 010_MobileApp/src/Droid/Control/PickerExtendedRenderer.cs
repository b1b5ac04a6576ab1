/*
 * Shows a Xamarin.Forms picker on Android as a read-only text field that opens a single-choice
 * dialog when tapped. The renderer builds the field when an element is attached and keeps its hint
 * and text in step with the element's title and selected index. A tap, or the element gaining
 * focus, opens the dialog. Picking an item writes the index back to the element, which triggers
 * the text refresh. Dialog button colors pass through static fields to a show listener, so they
 * are shared by all picker instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Java.Lang;
using MobileApp.Ui.Extension;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Object = Java.Lang.Object;

namespace MobileApp.Droid.Control
{
    public class PickerExtendedRenderer : ViewRenderer<Picker, EditText>
    {
        #region Private variable

        Context context;
        AlertDialog dialog;
        PickerListener pickerListener;
        /// <summary>
        /// Blocks a second dialog while one is open; it is cleared both when an item is picked and
        /// when the dialog is dismissed.
        /// </summary>
        bool dialogShowing;

        /// <summary>
        /// Static so the nested show listener can read them; each open copies the current element's
        /// colors here, so the latest opened picker wins.
        /// </summary>
        static Xamarin.Forms.Color buttonBackgroundColor = Xamarin.Forms.Color.White;
        static Xamarin.Forms.Color buttonTextColor = Xamarin.Forms.Color.DarkGray;

        readonly HashSet<Keycode> availableKeys;
        #endregion

        #region override method

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            if (e.NewElement != null)
            {
                EditText editText = new EditText(Context);
                // Not focusable but clickable, so a tap reaches the click listener instead of
                // opening the soft keyboard.
                editText.Focusable = false;
                editText.Clickable = true;
                editText.TextSize = (float)(Element as PickerExtended).PickerTextSize;

                SetNativeControl(editText);

                Control.InputType = InputTypes.ClassText | InputTypes.TextFlagMultiLine;

                // The listener holds a back reference so its native click can call this renderer's
                // private OnClick.
                pickerListener = new PickerListener() { PickerExtendedRenderer = this };
                Control.SetOnClickListener(pickerListener);


                // Fills the hint and text from the element before the base handler runs.
                UpdatePicker();
            }

            base.OnElementChanged(e);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == "PickerTextSize")
            {
                Control.TextSize = (float)(Element as PickerExtended).PickerTextSize;
            }
            else if (e.PropertyName == Picker.TitleProperty.PropertyName)
            {
                UpdatePicker();
            }
            else if (e.PropertyName == "IsFocused" && Element.IsFocused)
            {
                OnClick();

            }
            else if (e.PropertyName == Picker.SelectedIndexProperty.PropertyName)
            {
                UpdatePicker();
            }
        }
        #endregion

        #region Private method

        void OnClick()
        {
            var model = Element as PickerExtended;
            if (!dialogShowing)
            {
                dialogShowing = true;
                // The dialog theme is looked up by resource name at runtime, so the style must
                // exist under that name in the app package.
                using (var builder = new AlertDialog.Builder(Context, context.Resources.GetIdentifier("AlertDialogTheme", "style", context.PackageName)))
                {
                    builder.SetTitle(model.Title ?? string.Empty);

                    string[] items = model.Items.ToArray();

                    // The empty handler still adds a Cancel button; closing goes through the
                    // dismiss event below.
                    builder.SetNegativeButton(Android.Resource.String.Cancel, delegate
                    {
                    });

                    // Preselects the current index, so an index of -1 shows no checked row.
                    builder.SetSingleChoiceItems(items, Element.SelectedIndex, (sender, e) =>
                    {
                        ((IElementController)model).SetValueFromRenderer(Picker.SelectedIndexProperty, e.Which);
                        ((IElementController)Element)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                        // Null-conditional calls keep this harmless if the dismiss handler below
                        // has already cleared the field.
                        dialog?.Dismiss();
                        dialog?.Dispose();
                        dialog = null;
                        dialogShowing = false;

                    });

                    ((IElementController)Element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);

                    // The element was marked focused just above, so the closing paths must set
                    // focus back to false.
                    dialog = builder.Create();

                    dialog.SetCanceledOnTouchOutside(true);
                    // Runs for Cancel, an outside touch and back press, so focus and the open flag
                    // are reset on every close path.
                    dialog.DismissEvent += (sender, args) =>
                    {
                        ((IElementController)Element)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                        dialog?.Dispose();
                        dialog = null;
                        dialogShowing = false;
                    };

                    buttonBackgroundColor = model.ButtonBackgroundColor;
                    buttonTextColor = model.ButtonTextColor;

                    // Button colors can only be set after the dialog is shown, because the buttons
                    // do not exist before that.
                    dialog.SetOnShowListener(new OnShowListener());

                    var listView = dialog.ListView;
                    var divider = ContextCompat.GetColor(MainActivity.Instance, Resource.Color.colorSeparator);
                    listView.Divider = new ColorDrawable(new Android.Graphics.Color(divider));
                    // Divider height is in pixels, with its color taken from the app's separator
                    // color resource.
                    listView.DividerHeight = 3;
                    dialog.Show();

                }
            }
        }

        void UpdatePicker()
        {
            // With no selection, the title appears as the hint.
            Control.Hint = Element.Title;

            var oldText = Control.Text;
            // Any out-of-range index clears the text, for example SelectedIndex 2 with Items
            // ["A","B"].
            if ((Element.SelectedIndex == -1) || (Element.Items == null) || (Element.SelectedIndex >= Element.Items.Count))
                Control.Text = null;
            else
                Control.Text = Element.Items[Element.SelectedIndex];

            // The element is told its native size changed only when the text actually differs,
            // which avoids a layout pass on repeated updates.
            if (oldText != Control.Text)
            {
                Control.Invalidate();
                (Element as IVisualElementController)?.NativeSizeChanged();
            }
        }
        #endregion

        #region Subclass

        class OnShowListener : Object, IDialogInterfaceOnShowListener
        {
            public void OnShow(IDialogInterface dialog)
            {
                // Only the negative (Cancel) button is styled; the list rows keep the theme's
                // look.
                var cancelButton = (dialog as AlertDialog).GetButton((int)DialogButtonType.Negative);
                if (cancelButton != null)
                {
                    cancelButton.SetBackgroundColor(buttonBackgroundColor.ToAndroid());
                    cancelButton.SetTextColor(buttonTextColor.ToAndroid());
                }
            }
        }

        class PickerListener : Object, Android.Views.View.IOnClickListener
        {
            public static readonly PickerListener Instance = new PickerListener();

            public PickerExtendedRenderer PickerExtendedRenderer { get; set; }

            public void OnClick(Android.Views.View v)
            {
                PickerExtendedRenderer?.OnClick();
            }
        }
        #endregion
    }
}
