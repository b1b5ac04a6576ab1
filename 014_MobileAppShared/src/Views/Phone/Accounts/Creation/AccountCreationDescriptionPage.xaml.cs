using MobileApp.Shared.ViewModels.Accounts.Creation;

using System.Timers;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation;

/// <summary>
/// A page for editing the AccountDescription field
/// </summary>
public partial class AccountCreationDescriptionPage : BaseContentPage
{
    #region ================= CONSTRUCTORS

    /// <summary>
    /// XAML bindings expect an AccountCreationDescriptionViewModel context; none is assigned here.
    /// </summary>
    public AccountCreationDescriptionPage()
	{
		// Builds the XAML layout; must run first.
		InitializeComponent();
    }

    #endregion
}
