namespace MobileApp;
public partial class MainPage : ContentPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MainPage"/> class.
    /// Sets up the UI components and initializes the view.
    /// </summary>
    public MainPage()
    {
        // Loads the XAML layout; without this call the page has no ScrollView.
        InitializeComponent();
}
}
