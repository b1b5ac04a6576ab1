// Stand-in for the Syncfusion.Xamarin.SfNumericTextBox package: a numeric entry, written from its callers.
// A plain entry whose text is read as a number in its Culture and kept in Value.
using System.Globalization;
using Xamarin.Forms;

namespace Syncfusion.SfNumericTextBox.XForms
{
    public class SfNumericTextBox : Entry
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(object), typeof(SfNumericTextBox), null, BindingMode.TwoWay,
                coerceValue: (b, v) => ((SfNumericTextBox)b).ToNumber(v), propertyChanged: (b, o, n) => ((SfNumericTextBox)b).ShowValue());

        public static readonly BindableProperty AllowNullProperty =
            BindableProperty.Create(nameof(AllowNull), typeof(bool), typeof(SfNumericTextBox), true);

        public static readonly BindableProperty WatermarkProperty =
            BindableProperty.Create(nameof(Watermark), typeof(string), typeof(SfNumericTextBox), null,
                propertyChanged: (b, o, n) => ((SfNumericTextBox)b).Placeholder = (string)n);

        public static readonly BindableProperty CultureProperty =
            BindableProperty.Create(nameof(Culture), typeof(CultureInfo), typeof(SfNumericTextBox), CultureInfo.CurrentCulture,
                propertyChanged: (b, o, n) => ((SfNumericTextBox)b).ShowValue());

        public static readonly BindableProperty MaximumNumberDecimalDigitsProperty =
            BindableProperty.Create(nameof(MaximumNumberDecimalDigits), typeof(int), typeof(SfNumericTextBox), 2,
                propertyChanged: (b, o, n) => ((SfNumericTextBox)b).ShowValue());

        bool showing;

        public SfNumericTextBox()
        {
            Keyboard = Keyboard.Numeric;
            // This stub parses the value on every keystroke, while the Syncfusion box by default
            // commits Value only when it loses focus.
            TextChanged += (sender, e) =>
            {
                if (!showing)
                {
                    showing = true;
                    Value = string.IsNullOrEmpty(e.NewTextValue) ? null : e.NewTextValue;
                    showing = false;
                }
            };
        }

        /// <summary>A number (decimal); text that is no number in Culture, or none, gives null, or 0 when AllowNull is off.</summary>
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public bool AllowNull
        {
            get { return (bool)GetValue(AllowNullProperty); }
            set { SetValue(AllowNullProperty, value); }
        }

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public CultureInfo Culture
        {
            get { return (CultureInfo)GetValue(CultureProperty); }
            set { SetValue(CultureProperty, value); }
        }

        public int MaximumNumberDecimalDigits
        {
            get { return (int)GetValue(MaximumNumberDecimalDigitsProperty); }
            set { SetValue(MaximumNumberDecimalDigitsProperty, value); }
        }

        object ToNumber(object value)
        {
            decimal number;
            if (value is string text ? decimal.TryParse(text, NumberStyles.Number, Culture, out number)
                : value != null && decimal.TryParse(System.Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                return System.Math.Round(number, MaximumNumberDecimalDigits);
            }

            return AllowNull ? null : (object)0m;
        }

        void ShowValue()
        {
            if (showing)
            {
                return;
            }

            showing = true;
            Text = Value is decimal number ? number.ToString("0.##########", Culture) : null;
            showing = false;
        }
    }
}
