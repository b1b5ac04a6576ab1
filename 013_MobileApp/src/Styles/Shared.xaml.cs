/*
 * Scales fixed base font sizes by App.DeviceFontScale for a shared XAML resource dictionary;
 * getters recompute on each read, so scale changes show up.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Shared : ResourceDictionary
    {
        /// <summary>
        /// At scale 1.5 this gives 66.
        /// </summary>
        public static double FontSizeExtraLarge
        {
            get => App.DeviceFontScale * 44;
        }

        public static double FontSizeLarge
        {
            get => App.DeviceFontScale * 36;
        }

        public static double FontSizeExtraMedium
        {
            get => App.DeviceFontScale * 32;
        }

        public static double FontSizeMedium
        {
            get => App.DeviceFontScale * 28;
        }

        public static double FontSizeSmall
        {
            get => App.DeviceFontScale * 20;
        }

        /// <summary>
        /// Instance property, unlike the static sizes above, so it needs a Shared object.
        /// </summary>
        public double FontSizeTiny
        {
            get => App.DeviceFontScale * 15;
        }
        

        public Shared()
        {
            // Loads the dictionary's XAML resources.
            InitializeComponent();
        }

        // Loads Styles/Shared.xaml when a XAML loader can supply it (see InitializeComponent).
        private void __InitComponentRuntime() => this.LoadFromXaml(typeof(Shared));
    }
}
