/*
 * Code-behind for a registration page whose constructor only loads its XAML layout.
 */
namespace MobileApp.Shared.Views.Phone.Registration;

public partial class RegistrationItsmePage : BaseContentPage
{
    #region -- Public methods --
    public RegistrationItsmePage()
    {
        // Builds the controls declared in the matching XAML markup.
        InitializeComponent();
    }
    #endregion
}
