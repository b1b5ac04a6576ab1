/*
 * Shows a startup logo that follows the bound Language. Each change of the Language property runs
 * a static callback that picks the logo image from the language's culture name.
 */
using MobileApp.Shared.Models.Login;

namespace MobileApp.Shared.ViewControls.Startup
{
    public partial class StartupControl
    {
        public static readonly BindableProperty LanguageProperty =
            BindableProperty.Create("Language", typeof(Language), typeof(StartupControl), null, propertyChanged: OnLanguagePropertyChanged);

        public Language Language
        {
            get => GetValue(LanguageProperty) as Language;
            set => SetValue(LanguageProperty, value);
        }

        public StartupControl()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Only the exact name "fr-BE" gets the fr logo; "fr-FR" or "nl-BE" get the default logo.
        /// </summary>
        private static void OnLanguagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A null or non-Language value returns early and leaves the current logo unchanged.
            if (bindable is not StartupControl control || newValue is not Language language)
                return;
            // The logo image
            control.Logo.Source = language.Culture.Name == "fr-BE" ? "logo_splashscreen_fr" : "logo_splashscreen";
        }
    }
}
