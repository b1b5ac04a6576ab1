/*
 * Adds a bindable SelectedIcon image source to the tab control, next to what its XAML markup sets
 * up.
 */
namespace MobileApp.Shared.ViewControls.Shell
{
    public partial class CustomTab
    {
        public CustomTab()
        {
            InitializeComponent();
        }
        
        public ImageSource SelectedIcon
        {
            get => GetValue(SelectedIconProperty) as ImageSource;
            set => SetValue(SelectedIconProperty, value);
        }

        /// <summary>
        /// The default is null, so no selected icon exists until one is bound or set.
        /// </summary>
        public static readonly BindableProperty SelectedIconProperty = BindableProperty.Create(
            "SelectedIcon",
            typeof(ImageSource),
            typeof(CustomTab),
            null);
    }
}
