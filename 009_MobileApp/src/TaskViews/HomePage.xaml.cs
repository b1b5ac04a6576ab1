namespace MobileApp.TaskViews
{
    // Xamarin.Forms
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// 홈 페이지(TASK 메인 페이지)
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            // InitializeComponent builds the XAML-defined layout; named elements are null until it
            // runs.
            this.InitializeComponent();
        }
    }
}
