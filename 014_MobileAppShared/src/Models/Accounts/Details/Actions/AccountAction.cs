namespace MobileApp.Shared.Models.Accounts.Details.Actions;

/// <summary>
/// What the user can do with an account, as its detail page lists it.
/// </summary>
public enum AccountActionType
{
    Transfer,
    Receive,
    RecurringTransfers,
    DirectDebits,
    Cards,
    Statements,
    BankAccountDetails,
    Consents,
    FiscalCeiling
}

public class AccountAction(AccountActionType type, string title, string icon)
{
    public AccountActionType Type { get; } = type;

    public string Title { get; } = title;

    public string Icon { get; } = icon;
}
