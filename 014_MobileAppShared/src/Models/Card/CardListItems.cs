using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using QuaroNo.Interfaces;

namespace MobileApp.Shared.Models.Card;

/// <summary>
/// The row of a card list that chooses the favourite card to pay with.
/// </summary>
public class FavoriteCardAction(string text, ICommand command) : IListItem
{
    public string Text { get; } = text;

    public ICommand Command { get; } = command;
}

/// <summary>
/// The row of a card list that asks for a new card.
/// </summary>
public class NewCardInfo(string text, ICommand command) : IListItem
{
    public string Text { get; } = text;

    public ICommand Command { get; } = command;
}

/// <summary>
/// A credit limit to choose (euro).
/// </summary>
public partial class CreditCardLimit(decimal limit) : ObservableObject
{
    public decimal Limit { get; } = limit;

    [ObservableProperty]
    public partial bool IsSelected { get; set; }
}
