/*
 * Phone startup page whose constructor only builds the controls declared in its XAML markup.
 */
using MobileApp.Shared.ViewModels.Startup;

namespace MobileApp.Shared.Views.Phone.Startup;

public partial class StartupPageGalvelio : BaseContentPage
{
    #region CONSTRUCTORS

    public StartupPageGalvelio()
    {
        InitializeComponent();
    }

    #endregion
}
