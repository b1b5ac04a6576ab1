using QuaroNo.Interfaces;

namespace MobileApp.Shared.Models.Accounts.Details.Actions.DirectDebit;

/// <summary>
/// The heading of a group of direct debits (active or ended).
/// </summary>
public class DirectDebitListGroupHeader(string text) : IListItem
{
    public string Text { get; } = text;
}

/// <summary>
/// The heading of the direct debits of one account: its name and number.
/// </summary>
public class DirectDebitListTransfersGroupHeader(string text, string bankAccountNumber) : IListItem
{
    public string Text { get; } = text;

    public string BankAccountNumber { get; } = bankAccountNumber;
}
