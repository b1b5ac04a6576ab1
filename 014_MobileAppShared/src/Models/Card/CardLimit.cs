using CommunityToolkit.Mvvm.ComponentModel;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.Models.Card;

/// <summary>
/// One of the limit packages a debit card can take, as a row of the limit choice.
/// </summary>
public partial class CardLimit(DebitCardAvailableLimitInfoModel limit, string text) : ObservableObject
{
    public DebitCardAvailableLimitInfoModel Limit { get; } = limit;

    public string Text { get; } = text;

    [ObservableProperty]
    public partial bool IsSelected { get; set; }
}
