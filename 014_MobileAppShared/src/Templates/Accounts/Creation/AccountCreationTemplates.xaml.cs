/*
 * Code-behind for a XAML resource dictionary, whose resources are loaded from the paired markup
 * when it is constructed.
 */
using Microsoft.Maui.Controls;
using MobileApp.Shared.Configuration;
using MobileApp.Shared.Models.Accounts.Creation;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewModels.Accounts.Creation;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;
namespace MobileApp.Shared.Templates.Accounts.Creation;

public partial class AccountCreationTemplates : ResourceDictionary
{
    public AccountCreationTemplates()
    {
        // Loads the paired XAML; without this call the dictionary holds no resources.
        InitializeComponent();
    }
}
