/*
 * Shows a bank account as a list row with three labels: name, formatted IBAN and a euro balance.
 * Changing either BankAccount or ShowBalance recomputes every label through Show, so the order in
 * which they are set does not matter.
 */
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace MobileApp.Shared.ViewControls.BankAccount.ListItems;

/// <summary>
/// An account as a list row: its name (the user's own description when given), its IBAN and,
/// unless ShowBalance is off, its balance.
/// </summary>
public class AccountListItemControl : Grid
{
    public static readonly BindableProperty BankAccountProperty =
        BindableProperty.Create(nameof(BankAccount), typeof(BankAccountModel), typeof(AccountListItemControl), propertyChanged: (b, _, _) => ((AccountListItemControl)b).Show());

    public static readonly BindableProperty ShowBalanceProperty =
        BindableProperty.Create(nameof(ShowBalance), typeof(bool), typeof(AccountListItemControl), true, propertyChanged: (b, _, _) => ((AccountListItemControl)b).Show());

    private readonly Label _name = new() { FontSize = 16, FontAttributes = FontAttributes.Bold };
    private readonly Label _number = new() { FontSize = 14 };
    private readonly Label _balance = new() { FontSize = 14, FontAttributes = FontAttributes.Bold };

    public AccountListItemControl()
    {
        this.Add(new VerticalStackLayout { Spacing = 2, Children = { _name, _number, _balance } });
    }

    public BankAccountModel BankAccount { get => (BankAccountModel)GetValue(BankAccountProperty); set => SetValue(BankAccountProperty, value); }

    public bool ShowBalance { get => (bool)GetValue(ShowBalanceProperty); set => SetValue(ShowBalanceProperty, value); }

    private void Show()
    {
        var account = BankAccount;
        // A null, empty or whitespace-only UserDescription falls back to Name. A null account
        // gives null text.
        _name.Text = string.IsNullOrWhiteSpace(account?.UserDescription) ? account?.Name : account.UserDescription;
        // The IBAN is formatted only when present. Otherwise the label is cleared.
        _number.Text = account?.BankAccountNumberIban == null ? null : UtilFormatting.FormatIBAN(account.BankAccountNumberIban);
        // The balance is always formatted as EUR.
        _balance.Text = account == null ? null : UtilFormatting.FormatAmount(account.Balance, "EUR");
        // The balance stays hidden without an account, even when ShowBalance is true.
        _balance.IsVisible = ShowBalance && account != null;
    }
}
