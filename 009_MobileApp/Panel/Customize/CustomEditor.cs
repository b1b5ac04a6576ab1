using MobileApp.Enums;
using Xamarin.Forms;

namespace MobileApp.Customize
{
    /// <summary>
    /// An editor whose keyboard shows the given return key (the platform renderer's part).
    /// </summary>
    public class CustomEditor : Editor
    {
        public static readonly BindableProperty ReturnKeyTypeProperty =
            BindableProperty.Create(nameof(ReturnKeyType), typeof(ReturnKeyTypes), typeof(CustomEditor), ReturnKeyTypes.Default);

        public ReturnKeyTypes ReturnKeyType
        {
            get => (ReturnKeyTypes)GetValue(ReturnKeyTypeProperty);
            set => SetValue(ReturnKeyTypeProperty, value);
        }
    }
}
