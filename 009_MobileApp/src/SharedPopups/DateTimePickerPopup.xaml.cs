namespace MobileApp.SharedPopups
{
    using Rg.Plugins.Popup.Pages;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// This class defines the DateTimePickerPopup.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DateTimePickerPopup : PopupPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimePickerPopup"/> class.
        /// </summary>
        public DateTimePickerPopup()
        {
            // Builds the XAML tree, whose StaticResource styles need the merged AppStyles
            // dictionary; the view model supplies the bindings.
            this.InitializeComponent();
        }
    }
}
