/*
 * Turns any enumerable into a vertical column of radio buttons and keeps at most one of them
 * checked, chosen by an index. Changes to ItemsSource or TextColor rebuild every button, while
 * SelectedIndex changes only flip the Checked flags of the existing buttons, so both paths rely on
 * child position matching item position. Taps are the only source of CheckedChanged.
 */
using System;
using System.Collections;
using System.Linq;
using MobileApp.Common.Helper;
using Xamarin.Forms;

namespace MobileApp.Ui.Controls
{
    /// <summary>
    /// One radio button per item of ItemsSource; SelectedIndex (two-way) is the checked one and a
    /// tap checks it, unchecks the others and raises CheckedChanged with its index.
    /// </summary>
    public class BindableRadioGroup : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(BindableRadioGroup), null,
                propertyChanged: (b, o, n) => ((BindableRadioGroup)b).BuildButtons());

        /// <summary>
        /// Defaults to -1, which leaves every button unchecked; being two-way, a tap also writes
        /// the new index back to a bound source.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(BindableRadioGroup), -1, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((BindableRadioGroup)b).CheckSelected());

        /// <summary>
        /// A color change rebuilds all buttons instead of recoloring them, so the tap handlers are
        /// recreated too.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(BindableRadioGroup), Color.Default,
                propertyChanged: (b, o, n) => ((BindableRadioGroup)b).BuildButtons());

        /// <summary>
        /// Raised only from a tap that changes the selection, never from setting SelectedIndex in
        /// code.
        /// </summary>
        public event EventHandler<IntegerEventArgs> CheckedChanged;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// Checks the radio at the index without raising CheckedChanged.
        /// </summary>
        public void ActivateRadio(int index)
        {
            SelectedIndex = index;
        }

        private void BuildButtons()
        {
            // Old buttons are dropped first, so a null ItemsSource leaves the group empty.
            Children.Clear();
            if (ItemsSource == null)
            {
                return;
            }

            int index = 0;
            foreach (object item in ItemsSource)
            {
                // The counter lives outside the loop, so each tap closure needs its own copy; with
                // three items the closures hold 0, 1 and 2.
                int buttonIndex = index++;
                // A null item gives a button with null text; Checked comes from the current
                // SelectedIndex, so a selection set before the items arrive survives the build.
                var button = new CustomRadioButton { Text = item?.ToString(), TextColor = TextColor, Checked = buttonIndex == SelectedIndex };
                button.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        // Tapping the already checked button does nothing and raises no event.
                        if (SelectedIndex != buttonIndex)
                        {
                            // This setter runs CheckSelected through propertyChanged before the
                            // event fires, so handlers see the new checks already applied.
                            SelectedIndex = buttonIndex;
                            CheckedChanged?.Invoke(this, new IntegerEventArgs(buttonIndex));
                        }
                    })
                });
                Children.Add(button);
            }
        }

        private void CheckSelected()
        {
            foreach (var pair in Children.OfType<CustomRadioButton>().Select((button, i) => new { button, i }))
            {
                // An index outside the children, like -1 or 5 with three buttons, unchecks them
                // all.
                pair.button.Checked = pair.i == SelectedIndex;
            }
        }
    }

    /// <summary>
    /// One radio button of a BindableRadioGroup (drawn by the 010 Droid RadioButtonRenderer).
    /// </summary>
    public class CustomRadioButton : View
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomRadioButton), null);

        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create(nameof(Checked), typeof(bool), typeof(CustomRadioButton), false);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CustomRadioButton), Color.Default);

        public static readonly BindableProperty TextSizeProperty =
            BindableProperty.Create(nameof(TextSize), typeof(double), typeof(CustomRadioButton), 14d);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public double TextSize
        {
            get { return (double)GetValue(TextSizeProperty); }
            set { SetValue(TextSizeProperty, value); }
        }
    }
}
