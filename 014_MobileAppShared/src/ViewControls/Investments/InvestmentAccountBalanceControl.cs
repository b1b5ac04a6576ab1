/*
 * Shows an investment account's balance in large type and, under it, its profit or loss for the
 * year and since the start. Setting InvestmentBankAccount rebuilds both labels at once from the
 * new model, and a null account clears them.
 */
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;

namespace MobileApp.Shared.ViewControls.Investments;

/// <summary>
/// The balance of an investment account, with its result this year and since the start where the
/// bank gives them.
/// </summary>
public class InvestmentAccountBalanceControl : ContentView
{
    public static readonly BindableProperty InvestmentBankAccountProperty =
        BindableProperty.Create(nameof(InvestmentBankAccount), typeof(InvestmentBankAccountInfoModel), typeof(InvestmentAccountBalanceControl),
            propertyChanged: (bindable, _, value) => ((InvestmentAccountBalanceControl)bindable).Show(value as InvestmentBankAccountInfoModel));

    private readonly Label _balance = new() { FontSize = 24, HorizontalTextAlignment = TextAlignment.Center };
    private readonly Label _results = new() { FontSize = 14, HorizontalTextAlignment = TextAlignment.Center };

    public InvestmentAccountBalanceControl()
    {
        _balance.SetDynamicResource(Label.FontFamilyProperty, "Mulish-700");
        _results.SetDynamicResource(Label.TextColorProperty, "Neutral-700");
        Content = new VerticalStackLayout { Padding = new Thickness(16), Spacing = 4, Children = { _balance, _results } };
    }

    public InvestmentBankAccountInfoModel InvestmentBankAccount
    {
        get => (InvestmentBankAccountInfoModel)GetValue(InvestmentBankAccountProperty);
        set => SetValue(InvestmentBankAccountProperty, value);
    }

    private void Show(InvestmentBankAccountInfoModel account)
    {
        // A missing currency is passed on as an empty string rather than null.
        _balance.Text = account == null ? null : UtilFormatting.FormatAmount(account.Balance, account.Currency ?? string.Empty);
        // Each result is included only when it has a value, and those present are joined with two
        // spaces. With only the yearly figure present the line holds just that amount; with
        // neither it is an empty string.
        _results.Text = account == null ? null : string.Join("  ", new[]
        {
            account.YtdProfitLoss is { } ytd ? UtilFormatting.FormatAmount(ytd, account.YtdProfitLossCurrency ?? string.Empty, showPlus: true) : null,
            account.HistoricProfitLoss is { } historic ? UtilFormatting.FormatAmount(historic, account.HistoricProfitLossCurrency ?? string.Empty, showPlus: true) : null
        }.Where(part => part != null));
    }
}
