/*
 * Builds a PIN entry control in code: a row of circles above a three-column keypad. Typed digits
 * are held in a private list, and every key press edits that list and then redraws the circles.
 * Reaching PinLength digits runs Validator, clears the entry and, if the PIN was accepted, runs
 * SuccessCommand with a null parameter. Changing PinLength redraws the circles through its
 * property-changed callback.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileApp.PinView
{
    /// <summary>
    /// A PIN pad: a row of PinLength circles filled as digits are tapped on its keypad. When the
    /// last digit is in, Validator judges the PIN; a PIN it accepts runs SuccessCommand. Either way
    /// the pad is cleared for the next entry.
    /// </summary>
    public class PinView : StackLayout
    {
        public static readonly BindableProperty PinLengthProperty =
            BindableProperty.Create(nameof(PinLength), typeof(int), typeof(PinView), 4, propertyChanged: (b, o, n) => ((PinView)b).ShowCircles());

        public static readonly BindableProperty SuccessCommandProperty =
            BindableProperty.Create(nameof(SuccessCommand), typeof(ICommand), typeof(PinView));

        readonly List<char> pin = new List<char>();
        readonly StackLayout circles = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center };

        public PinView()
        {
            Spacing = 20;
            Children.Add(circles);
            var keypad = new Grid { HorizontalOptions = LayoutOptions.Center };
            // Keys are placed by position: index i goes to column i % 3, row i / 3. So "0" (i=10)
            // lands at column 1, row 3, backspace (i=11) at column 2, row 3, and the space at i=9
            // leaves column 0 of that row empty.
            var keys = "123456789 0<";
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i] == ' ')
                {
                    continue;
                }

                // Declared inside the loop so each Clicked handler captures its own key rather
                // than the shared loop index.
                var key = keys[i];
                var button = new Button { Text = key == '<' ? "\u232b" : key.ToString(), WidthRequest = 64 };
                button.Clicked += (sender, e) => Press(key);
                keypad.Children.Add(button, i % 3, i / 3);
            }

            Children.Add(keypad);
            ShowCircles();
        }

        public int PinLength
        {
            get { return (int)GetValue(PinLengthProperty); }
            set { SetValue(PinLengthProperty, value); }
        }

        public ICommand SuccessCommand
        {
            get { return (ICommand)GetValue(SuccessCommandProperty); }
            set { SetValue(SuccessCommandProperty, value); }
        }

        /// <summary>
        /// A null Validator accepts every complete PIN.
        /// </summary>
        public Func<IList<char>, bool> Validator { get; set; }

        void Press(char key)
        {
            // Backspace on an empty entry does nothing, and digits pressed once the entry is full
            // are dropped by the else branch.
            if (key == '<')
            {
                if (pin.Count > 0)
                {
                    pin.RemoveAt(pin.Count - 1);
                }
            }
            else if (pin.Count < PinLength)
            {
                pin.Add(key);
            }

            ShowCircles();
            if (pin.Count == PinLength)
            {
                // Validator receives the live list, which is cleared on the next line, so it must
                // read or copy the digits before it returns.
                var accepted = Validator == null || Validator(pin);
                pin.Clear();
                ShowCircles();
                // A rejected PIN only clears the circles; nothing else signals the failure.
                if (accepted && SuccessCommand?.CanExecute(null) == true)
                {
                    SuccessCommand.Execute(null);
                }
            }
        }

        void ShowCircles()
        {
            circles.Children.Clear();
            for (int i = 0; i < PinLength; i++)
            {
                circles.Children.Add(new CircleView { IsFilledUp = i < pin.Count, WidthRequest = 16, HeightRequest = 16 });
            }
        }
    }
}
