using MobileApp.Shared.Models.Card;
using MobileApp.Shared.ViewControls.Card;

namespace MobileApp.Shared.Templates.Card;

/// <summary>
/// The rows the card list templates build besides the cards: the favourite-card action, the new-card
/// row (a text run by its command when tapped) and a card that can be made the favourite.
/// </summary>
public partial class CardListTemplates
{
    private static View ActionRow()
    {
        var text = new Label { FontSize = 16, FontAttributes = FontAttributes.Bold, Padding = new Thickness(16, 12) };
        text.SetBinding(Label.TextProperty, nameof(NewCardInfo.Text));
        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(NewCardInfo.Command));
        text.GestureRecognizers.Add(tap);
        return text;
    }

    private sealed partial class FavoriteActionTemplate
    {
        internal object LoadDataTemplate() => ActionRow();
    }

    private sealed partial class NewCardInfoTemplate
    {
        internal object LoadDataTemplate() => ActionRow();
    }

    private sealed partial class FavoritableCardTemplate
    {
        internal object LoadDataTemplate()
        {
            var card = new CardItemControl { Padding = new Thickness(12) };
            card.SetBinding(CardItemControl.CardProperty, ".");
            return card;
        }
    }
}
