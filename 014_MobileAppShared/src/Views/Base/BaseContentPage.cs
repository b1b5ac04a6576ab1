namespace MobileApp.Shared.Views;

/// <summary>
/// Base of the app's pages: a page bound to its view model.
/// </summary>
public class BaseContentPage : ContentPage
{
    public BaseContentPage()
    {
    }

    public BaseContentPage(object viewModel)
    {
        ViewModel = viewModel;
        BindingContext = viewModel;
    }

    protected object ViewModel { get; }
}
