using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewModels.Login;

namespace MobileApp.Shared.Views.Phone.Login;

/// <summary>
/// Page that allows user to select default subscription.
/// </summary>
public partial class DefaultSubscriptionSelectionPage : BaseContentPage
{
    #region Constructors

    /// <inheritdoc />
    public DefaultSubscriptionSelectionPage()
    {
        // Builds the XAML tree; missing StaticResources, such as the template selector, throw
        // here.
        InitializeComponent();
    }

    #endregion
}
