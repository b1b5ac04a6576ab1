using Android.Text;
using Android.Views;
using Android.Widget;
using Rg.Plugins.Popup.Droid.Extensions;
using Xamarin.Forms.Platform.Android;

namespace MobileApp.Droid.Effects
{
    /// <summary>
    /// Clear entry effect.
    /// </summary>
    public class ClearEntryEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            ConfigureControl();
        }

        protected override void OnDetached()
        {
        }

        void ConfigureControl()
        {
            // Assumes the native control is an EditText; any other control fails this cast.
            var editText = (EditText)Control;

            // Clear the Right Drawable.
            editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, 0, 0);

            // Add the OnTextChangedListener to display the Clear Button when the Entry is on Focus and has text.
            editText.AddTextChangedListener(new OnTextChangedListener(editText));

            // Add the EditText FocusChange action to properly Display or not when the Entry loses/gain Focus
            editText.FocusChange += this.EditText_FocusChange;
        }

        /// <summary>
        /// Display the Clear Button when Focused. Hide the Button when Focus is lost.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">EventHandler.</param>
        void EditText_FocusChange(object sender, Android.Views.View.FocusChangeEventArgs e)
        {
            EditText editText = (EditText)sender;

            // When scrolling, the list when Page is shown; the Device calls this with Has Focus = false
            // resulting on the Clear Button appearing if the Item has text; when scrolling,
            // the Entry is actually not focused.
            if (e.HasFocus == false)
            {
                // Clear the Right Drawable.
                editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, 0, 0);
                return;
            }

            // When the Item of the list has text and is focus, display the Clear Button.
            if (!string.IsNullOrEmpty(editText.Text))
            {
                // Android 5.0+: Right Drawable.
                editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, Resource.Drawable.png_cancel, 0);
                // Text changes alone do not show the icon without focus; here focus gain shows it
                // for existing text.
                editText.SetOnTouchListener(new OnDrawableTouchListener());
            }
        }
    }

    class OnTextChangedListener : Java.Lang.Object, ITextWatcher
    {
        private EditText editText;

        /// <summary>
        /// Initializes a new instance of the <see cref="OnTextChangedListener"/> class.
        /// </summary>
        /// <param name="editText">Edit text.</param>
        public OnTextChangedListener(EditText editText)
        {
            // Receive the Entry to check properties when the Text changes.
            this.editText = editText;
        }

        public void AfterTextChanged(IEditable s)
        {
        }

        public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
        {
        }

        public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
        {
            // Show the Image, only if there is Text on the editText and the editText is on focus (because when
            // the list scrolls, this is called again for each new items appearing on the list, because
            // the editText's text is not empty) :).
            if (!string.IsNullOrEmpty(this.editText.Text) && this.editText.HasFocus)
            {
                // Right Drawable for Android 5.0+.
                this.editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, Resource.Drawable.png_cancel, 0);
                this.editText.SetOnTouchListener(new OnDrawableTouchListener());
            }
            else
            {
                // Clear the Right Drawable.
                this.editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, 0, 0);
            }
        }
    }

    public class OnDrawableTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public bool OnTouch(View v, MotionEvent e)
        {
            if (v is EditText && e.Action == MotionEventActions.Up)
            {
                var editText = (EditText)v;

                // Only clear the Text, if the item which was tapped is completely visible
                // when the list scrolls... keeping the Image on the right Drawable, wihout it, there is
                // an empty space on the right.
                if (editText.Text != null)
                {
                    editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, Resource.Drawable.png_cancel, 0);
                }

                // Index 2 is the right drawable; a tap counts when it lands within that drawable's
                // width from the right edge.
                if (editText.GetCompoundDrawables()[2] != null)
                    if (e.GetX() >= (v.Width - editText.GetCompoundDrawables()[2].Bounds.Width()))
                    {
                        editText.Text = string.Empty;
                        // Returns true to consume the tap that cleared the text; any other touch
                        // returns false and is passed on.
                        return true;
                    }
            }

            return false;
        }
    }
}
