/*
 * Holds two display controls for accounts and transactions. AccountControl stacks a small label, a
 * name and an account line over an optional chevron. Several alias text properties write directly
 * into the same two labels, and a bound Account fills both at once. A tap runs Command only when
 * the control is enabled, IsSelectable is true and CanExecute agrees. The chevron follows the same
 * Command and IsSelectable state. TransactionAmountControl is a bold label that shows the bound
 * transaction's AmountDescription.
 */
using System.Windows.Input;
using MobileApp.Shared.ViewControls.Common;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace MobileApp.Shared.ViewControls.BankAccount;

/// <summary>
/// An account as the transfer and detail pages show it: a small label ("From", "To"), the name and
/// the account number (or a description), tapped to run Command (a chevron says it can be changed).
/// Name/AccountName/HolderName are other names of NameText, Description/AccountNumber/AccountDescription
/// of AccountText; an Account given fills both.
/// </summary>
public class AccountControl : Grid
{
    /// <summary>
    /// Each alias has its own property but writes straight into a shared label, so whichever was
    /// set last wins. For example, setting HolderName to "X" and then AccountName to "Y" shows "Y".
    /// Setting Account later overwrites both labels.
    /// </summary>
    public static readonly BindableProperty LabelTextProperty = Text(nameof(LabelText), (c, v) => c._label.Text = v);
    public static readonly BindableProperty NameTextProperty = Text(nameof(NameText), (c, v) => c._name.Text = v);
    public static readonly BindableProperty NameProperty = Text(nameof(Name), (c, v) => c._name.Text = v);
    public static readonly BindableProperty AccountNameProperty = Text(nameof(AccountName), (c, v) => c._name.Text = v);
    public static readonly BindableProperty HolderNameProperty = Text(nameof(HolderName), (c, v) => c._name.Text = v);
    public static readonly BindableProperty AccountTextProperty = Text(nameof(AccountText), (c, v) => c._account.Text = v);
    public static readonly BindableProperty DescriptionProperty = Text(nameof(Description), (c, v) => c._account.Text = v);
    public static readonly BindableProperty AccountNumberProperty = Text(nameof(AccountNumber), (c, v) => c._account.Text = v);
    public static readonly BindableProperty AccountDescriptionProperty = Text(nameof(AccountDescription), (c, v) => c._account.Text = v);

    /// <summary>
    /// A null Account leaves the labels as they were, because ShowAccount returns early.
    /// </summary>
    public static readonly BindableProperty AccountProperty =
        BindableProperty.Create(nameof(Account), typeof(BankAccountModel), typeof(AccountControl), propertyChanged: (b, _, n) => ((AccountControl)b).ShowAccount((BankAccountModel)n));

    /// <summary>
    /// Both Command and IsSelectable re-evaluate the chevron, so either one can hide it.
    /// </summary>
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(AccountControl), propertyChanged: (b, _, _) => ((AccountControl)b).UpdateChevron());

    public static readonly BindableProperty IsSelectableProperty =
        BindableProperty.Create(nameof(IsSelectable), typeof(bool), typeof(AccountControl), true, propertyChanged: (b, _, _) => ((AccountControl)b).UpdateChevron());

    private readonly Label _label = new() { FontSize = 14 };
    private readonly Label _name = new() { FontSize = 16, FontAttributes = FontAttributes.Bold };
    private readonly Label _account = new() { FontSize = 14 };
    /// <summary>
    /// It starts hidden because Command is null at construction.
    /// </summary>
    private readonly TintedImage _chevron = new() { Source = "icon_chevron_right", VerticalOptions = LayoutOptions.Center, IsVisible = false };

    public AccountControl()
    {
        Padding = new Thickness(16, 12);
        // The text column takes the remaining width, and the chevron column sizes to its image.
        ColumnDefinitions = [new(GridLength.Star), new(GridLength.Auto)];
        this.Add(new VerticalStackLayout { Spacing = 2, Children = { _label, _name, _account } }, 0);
        this.Add(_chevron, 1);
        var tap = new TapGestureRecognizer();
        tap.Tapped += (_, _) =>
        {
            // The same conditions that show the chevron also gate the tap. The command always gets
            // a null parameter.
            if (IsEnabled && IsSelectable && Command?.CanExecute(null) == true)
            {
                Command.Execute(null);
            }
        };
        GestureRecognizers.Add(tap);
    }

    public string LabelText { get => (string)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }
    public string NameText { get => (string)GetValue(NameTextProperty); set => SetValue(NameTextProperty, value); }
    public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }
    public string AccountName { get => (string)GetValue(AccountNameProperty); set => SetValue(AccountNameProperty, value); }
    public string HolderName { get => (string)GetValue(HolderNameProperty); set => SetValue(HolderNameProperty, value); }
    public string AccountText { get => (string)GetValue(AccountTextProperty); set => SetValue(AccountTextProperty, value); }
    public string Description { get => (string)GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }
    public string AccountNumber { get => (string)GetValue(AccountNumberProperty); set => SetValue(AccountNumberProperty, value); }
    public string AccountDescription { get => (string)GetValue(AccountDescriptionProperty); set => SetValue(AccountDescriptionProperty, value); }
    public BankAccountModel Account { get => (BankAccountModel)GetValue(AccountProperty); set => SetValue(AccountProperty, value); }
    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public bool IsSelectable { get => (bool)GetValue(IsSelectableProperty); set => SetValue(IsSelectableProperty, value); }

    private void ShowAccount(BankAccountModel account)
    {
        if (account == null)
        {
            return;
        }

        // Uses the user's own description unless it is null or empty, and falls back to the
        // holder's name otherwise.
        _name.Text = string.IsNullOrEmpty(account.UserDescription) ? account.NameHolder : account.UserDescription;
        // The account line shows the IBAN as passed through TransferTexts.Iban.
        _account.Text = MobileApp.Shared.ViewModels.Transfer.TransferTexts.Iban(account.BankAccountNumberIban);
    }

    private void UpdateChevron() => _chevron.IsVisible = Command != null && IsSelectable;

    /// <summary>
    /// Builds a string property whose change callback hands the new value to the given setter. A
    /// null value therefore clears that label.
    /// </summary>
    private static BindableProperty Text(string name, Action<AccountControl, string> show) =>
        BindableProperty.Create(name, typeof(string), typeof(AccountControl), propertyChanged: (b, _, n) => show((AccountControl)b, (string)n));
}

/// <summary>
/// The amount of a transaction, with its sign and currency.
/// </summary>
public class TransactionAmountControl : Label
{
    /// <summary>
    /// A null value, or one that is not a Transaction, sets the text to null.
    /// </summary>
    public static readonly BindableProperty TransactionProperty =
        BindableProperty.Create(nameof(Transaction), typeof(Models.Accounts.Details.Timeline.Transaction), typeof(TransactionAmountControl),
            propertyChanged: (b, _, n) => ((TransactionAmountControl)b).Text = (n as Models.Accounts.Details.Timeline.Transaction)?.AmountDescription);

    public TransactionAmountControl()
    {
        FontSize = 24;
        FontAttributes = FontAttributes.Bold;
    }

    public Models.Accounts.Details.Timeline.Transaction Transaction
    {
        get => (Models.Accounts.Details.Timeline.Transaction)GetValue(TransactionProperty);
        set => SetValue(TransactionProperty, value);
    }
}
