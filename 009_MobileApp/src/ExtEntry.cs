/*
 * Extends the Forms text entry with bindable properties for text alignment, border visibility and
 * color, maximum length, and an iOS padding value. Each property is wrapped by a CLR property that
 * calls GetValue and SetValue on its BindableProperty. Storing a value here does not by itself
 * change the native control.
 */
using Xamarin.Forms;

namespace MobileApp
{
    public class ExtEntry : Entry
    {
        /// <summary>
        /// Every property defaults to TwoWay binding, so a bound source property is updated if the
        /// control changes the value.
        /// </summary>
        public static readonly BindableProperty XAlignProperty = BindableProperty.Create(propertyName: "XAlign", returnType: typeof(TextAlignment), declaringType: typeof(ExtEntry), defaultValue: TextAlignment.Start, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty HasBorderProperty = BindableProperty.Create(propertyName: "HasBorder", returnType: typeof(bool), declaringType: typeof(ExtEntry), defaultValue: true, defaultBindingMode: BindingMode.TwoWay);
        /// <summary>
        /// The default is read from the application resource dictionary during static
        /// initialization. Application.Current must therefore be set and hold a "LightGray" key
        /// before ExtEntry is first used, or type initialization fails.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(propertyName: "BorderColor", returnType: typeof(Color), declaringType: typeof(ExtEntry), defaultValue: (Color)App.Current.Resources["LightGray"], defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The default of int.MaxValue means length is effectively unlimited until a caller sets a
        /// value.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(propertyName: "MaxLength", returnType: typeof(int), declaringType: typeof(ExtEntry), defaultValue: int.MaxValue, defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty iOSCustomPaddingProperty = BindableProperty.Create(propertyName: "iOSCustomPadding", returnType: typeof(int), declaringType: typeof(ExtEntry), defaultValue: 0, defaultBindingMode: BindingMode.TwoWay);

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        public int iOSCustomPadding
        {
            get { return (int)GetValue(iOSCustomPaddingProperty); }
            set { SetValue(iOSCustomPaddingProperty, value); }
        }

        public TextAlignment XAlign
        {
            get { return (TextAlignment)GetValue(XAlignProperty); }
            set { SetValue(XAlignProperty, value); }
        }

        public bool HasBorder
        {
            get { return (bool)GetValue(HasBorderProperty); }
            set { SetValue(HasBorderProperty, value); }
        }
        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }


    }
}
