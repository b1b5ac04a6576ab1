using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace MobileApp.Shared.Templates.BankSwitch;

/// <summary>
/// The rows of the accounts a bank switch can go to (and the empty state when there are none).
/// </summary>
public class BankSwitchAccountListTemplateSelector : ListTemplateSelector<BankAccountModel>;
