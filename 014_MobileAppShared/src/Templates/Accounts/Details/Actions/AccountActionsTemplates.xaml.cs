/*
 * Code-behind for a MAUI resource dictionary filled from its XAML.
 */
namespace MobileApp.Shared.Templates.Accounts.Details.Actions
{
public partial class AccountActionsTemplates : global::Microsoft.Maui.Controls.ResourceDictionary
{
public AccountActionsTemplates()
{
// Loads the XAML-declared resources; without it the dictionary stays empty.
InitializeComponent();
}
}
}
