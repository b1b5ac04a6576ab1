/*
 * Provides card controls of two kinds. CardItemControl and CreditCardExpensesOverviewControl
 * render in code from their own bindable properties. CardLimitControl and
 * TemporaryCreditLimitControl instead bind by path to their inherited BindingContext. They expect
 * it to carry Text and IsSelected, or a ChooseLimitChangeCommand. The expenses overview also
 * raises EwlExpensesLoaded whenever it has drawn figures from a balance inquiry.
 */
using DrameLix.Util;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Converters.Cards;
using MobileApp.Shared.Models.Card;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.ViewControls.Card;

/// <summary>
/// A card in a list: its name, its (masked) number and the account behind it.
/// </summary>
public class CardItemControl : Grid
{
    public static readonly BindableProperty CardProperty =
        BindableProperty.Create(nameof(Card), typeof(CardInfoModel), typeof(CardItemControl), propertyChanged: (b, _, n) => ((CardItemControl)b).Show((CardInfoModel)n));

    private readonly Label _name = new() { FontSize = 16, FontAttributes = FontAttributes.Bold };
    private readonly Label _number = new() { FontSize = 14 };
    private readonly Label _account = new() { FontSize = 14 };

    public CardItemControl()
    {
        this.Add(new VerticalStackLayout { Spacing = 2, Children = { _name, _number, _account } });
    }

    public CardInfoModel Card { get => (CardInfoModel)GetValue(CardProperty); set => SetValue(CardProperty, value); }

    private void Show(CardInfoModel card)
    {
        _name.Text = card?.Name;
        _number.Text = CardNumberMaskConverter.Mask(card?.Pan);
        // Without a linked bank account the account line is cleared.
        _account.Text = card?.BankAccount == null ? null : ViewModels.Transfer.TransferTexts.Iban(card.BankAccount.BankAccountNumberIban);
    }
}

/// <summary>
/// A payment limit of a debit card to choose (its text, marked when chosen).
/// </summary>
public class CardLimitControl : Grid
{
    public CardLimitControl()
    {
        ColumnDefinitions = [new(GridLength.Star), new(GridLength.Auto)];
        Padding = new Thickness(0, 12);
        var text = new Label { FontSize = 16, VerticalOptions = LayoutOptions.Center };
        // The path is resolved against the BindingContext, which is expected to be a CardLimit
        // item, such as a list row's item. nameof only supplies the string.
        text.SetBinding(Label.TextProperty, nameof(CardLimit.Text));
        var mark = new Common.TintedImage { WidthRequest = 20, HeightRequest = 20 };
        // The converter turns IsSelected into the radio-mark image for the row.
        mark.SetBinding(Image.SourceProperty, new Binding(nameof(CardLimit.IsSelected), converter: new Converters.Common.IsSelectedToRadioButtonImageSourceConverter()));
        this.Add(text, 0);
        this.Add(mark, 1);
    }
}

/// <summary>
/// What a credit card spent: processed and reserved expenses, the limit and what is left; tells when it has shown a new balance.
/// </summary>
public class CreditCardExpensesOverviewControl : VerticalStackLayout
{
    public static readonly BindableProperty CardProperty =
        BindableProperty.Create(nameof(Card), typeof(CardInfoModel), typeof(CreditCardExpensesOverviewControl), propertyChanged: (b, _, _) => ((CreditCardExpensesOverviewControl)b).Show());

    public static readonly BindableProperty BalanceInquiryProperty =
        BindableProperty.Create(nameof(BalanceInquiry), typeof(EwlBalanceInquiryModel), typeof(CreditCardExpensesOverviewControl), propertyChanged: (b, _, _) => ((CreditCardExpensesOverviewControl)b).Show());

    private readonly Label _processed = new();
    private readonly Label _reserved = new();
    private readonly Label _available = new() { FontAttributes = FontAttributes.Bold };
    private readonly Label _limit = new();

    public CreditCardExpensesOverviewControl()
    {
        Spacing = 4;
        Children.Add(_processed);
        Children.Add(_reserved);
        Children.Add(_limit);
        Children.Add(_available);
    }

    /// <summary>
    /// Raised on every Show that has a balance inquiry, including when only Card changes while an
    /// inquiry is already set.
    /// </summary>
    public event Action EwlExpensesLoaded;

    public CardInfoModel Card { get => (CardInfoModel)GetValue(CardProperty); set => SetValue(CardProperty, value); }

    public EwlBalanceInquiryModel BalanceInquiry { get => (EwlBalanceInquiryModel)GetValue(BalanceInquiryProperty); set => SetValue(BalanceInquiryProperty, value); }

    private void Show()
    {
        var balance = BalanceInquiry;
        // Only credit cards give a non-null value here. For other card types, the limit and
        // available lines depend on the inquiry alone.
        var card = Card as CreditCardInfoModel;
        _processed.Text = balance == null ? null : $"{AppResources.card_detail_action_expenses_processed}: {UtilFormatting.FormatAmount(balance.ExpensesProcessed, "EUR")}";
        _reserved.Text = balance == null ? null : $"{AppResources.card_detail_action_expenses_reserved}: {UtilFormatting.FormatAmount(balance.ExpensesReserved, "EUR")}";
        // The inquiry's UserLimit is preferred, and the card's CurrentUsageLimit is used
        // otherwise. For example, with no inquiry yet, a credit card shows its own usage limit.
        _limit.Text = balance == null && card == null ? null : $"{AppResources.card_detail_action_user_limit}: {UtilFormatting.FormatAmount(balance?.UserLimit ?? card.CurrentUsageLimit, "EUR")}";
        // The available amount follows the same rule: the inquiry's AvailableBalance first, then
        // the card's remaining usage limit.
        _available.Text = balance == null && card == null ? null : $"{AppResources.card_detail_action_available_balance}: {UtilFormatting.FormatAmount(balance?.AvailableBalance ?? card.CurrentRemainingUsageLimit, "EUR")}";
        // The event fires after all labels are updated, so handlers see the new figures.
        if (balance != null)
        {
            EwlExpensesLoaded?.Invoke();
        }
    }
}

/// <summary>
/// The question whether to change the credit card's limit temporarily or permanently (a sheet of the limits page).
/// </summary>
public class TemporaryCreditLimitControl : ViewControls.BottomSheet.BottomSheetContentControl
{
    public TemporaryCreditLimitControl()
    {
        var title = new Label { FontAttributes = FontAttributes.Bold, FontSize = 18, Text = AppResources.cards_credit_limit_choice_title };
        var temporary = new Common.ExtendedButton { Text = AppResources.cards_credit_limit_choice_temporary };
        // Both buttons bind to the same command on the BindingContext. The parameter tells them
        // apart: true means temporary.
        temporary.SetBinding(Button.CommandProperty, "ChooseLimitChangeCommand");
        temporary.CommandParameter = true;
        var permanent = new Common.ExtendedButton { Text = AppResources.cards_credit_limit_choice_permanent };
        permanent.SetBinding(Button.CommandProperty, "ChooseLimitChangeCommand");
        // False means a permanent change.
        permanent.CommandParameter = false;
        Content = new VerticalStackLayout { Spacing = 16, Children = { title, temporary, permanent } };
    }
}
