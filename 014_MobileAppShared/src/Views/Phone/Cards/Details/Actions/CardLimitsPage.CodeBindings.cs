/*
 * Binds the card limits page's controls to view model members by property path in code, not
 * markup, so the paths resolve only against a binding context exposing these members. Entries
 * carry editable limits as text and current limits as placeholders. One flag,
 * CanModifyPaymentLimits, shows the payment-limit controls and, through the private converter,
 * shows the access-denied popup when it is false.
 */
using MobileApp.Shared.Managers;
using MobileApp.Shared.ViewModels.Cards.Details.Actions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Xaml;
using System;
using System.Globalization;

namespace MobileApp.Shared.Views.Phone.Cards.Details.Actions;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CardLimitsPage : BaseContentPage
{
  public CardLimitsPage()
  {
    // Must run first, because it creates the named controls that every binding below uses.
    InitializeComponent();

    CardTypePicker.SetBinding(Picker.SelectedItemProperty, nameof(CardLimitsViewModel.CardType));

    CardNumberEntry.SetBinding(Entry.TextProperty, nameof(CardLimitsViewModel.AccountNumber));

    CardPreview.SetBinding(CardPreview.CardTypeProperty, nameof(CardLimitsViewModel.CardType));
    // The dotted path follows CardManager and then its SelectedCard, so the preview updates when
    // either one changes and raises change notification.
    CardPreview.SetBinding(CardPreview.CardProperty, $"{nameof(CardLimitsViewModel.CardManager)}.{nameof(ICardManager.SelectedCard)}");

    DayLimitEntry.SetBinding(Entry.TextProperty, nameof(CardLimitsViewModel.AccessibleDayLimit));
    // The placeholder shows the current limit whenever the editable text is empty.
    DayLimitEntry.SetBinding(Entry.PlaceholderProperty, nameof(CardLimitsViewModel.DayLimit));
    WeekLimitEntry.SetBinding(Entry.TextProperty, nameof(CardLimitsViewModel.AccessibleWeekLimit));
    WeekLimitEntry.SetBinding(Entry.PlaceholderProperty, nameof(CardLimitsViewModel.WeekLimit));

    PaymentLimitsCollectionView.SetBinding(IsVisibleProperty, nameof(CardLimitsViewModel.CanModifyPaymentLimits));
    PaymentLimitsHeading.SetBinding(IsVisibleProperty, nameof(CardLimitsViewModel.CanModifyPaymentLimits));

    ModifyLimitsOptionsView.SetBinding(OptionsView.OptionsProperty, nameof(CardLimitsViewModel.PaymentLimits));
    ModifyLimitsOptionsView.SetBinding(OptionsView.SelectedOptionProperty, nameof(CardLimitsViewModel.SelectedItem));
    ModifyLimitsOptionsView.SetBinding(OptionsView.OptionSelectedCommandProperty, nameof(CardLimitsViewModel.SelectPaymentLimitCommand));

    PaymentLimitsCollectionView.SetBinding(HeightRequestProperty, nameof(CardLimitsViewModel.PaymentLimitsHeight));

    // Tooltip text comes from translation string ids, not from the view model.
    OutstandingLimitLabel.SetBinding(LabelView.RequestedToolTipProperty, new TranslationBinding { StringId = "Outstanding_limit" });
    DayLimitEntry.SetBinding(ValidatorField.RequestedToolTipProperty, new TranslationBinding { StringId = "Day_limit" });
    WeekLimitEntry.SetBinding(ValidatorField.RequestedToolTipProperty, new TranslationBinding { StringId = "Week_limit" });

    ChangeLimitsPopup.SetBinding(SelvezoInfoPopup.IsPopupVisibleProperty, nameof(CardLimitsViewModel.IsChangingLimit));
    ChangeLimitsLoader.SetBinding(IsVisibleProperty, nameof(CardLimitsViewModel.CanModifyPaymentLimits));

    // This uses the same flag as the payment-limit visibility, inverted: when modification is not
    // allowed, the lists hide and this popup shows.
    AccessDeniedPopup.SetBinding(IsVisibleProperty, new Binding(nameof(CardLimitsViewModel.CanModifyPaymentLimits), converter: new InvertBoolConverter()));
    CannotChangeLimitsText.SetBinding(LabelView.TextProperty, nameof(CardLimitsViewModel.CannotChangeLimitsText));
  }

  private sealed class InvertBoolConverter : IValueConverter
  {
    /// <summary>
    /// True becomes false and false becomes true. Non-bool values, null included, pass through
    /// unchanged. ConvertBack mirrors this, so a two-way binding round-trips.
    /// </summary>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is bool b ? !b : value;

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is bool b ? !b : value;
  }
}
