/*
 * Chooses a data template for each item in a card list by its runtime type: favorite-card actions
 * and new-card entries get dedicated templates, and everything else uses the inherited selection.
 */
using MobileApp.Shared.Models.Card;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.Templates.Card;

public class CardListTemplateSelector : ListTemplateSelector<CardInfoModel>
{
    public DataTemplate FavoriteCardActionDataTemplate { get; set; }
    public DataTemplate NewCardInfoDataTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object obj, BindableObject container)
    {
        if (obj is FavoriteCardAction)
        {
            return FavoriteCardActionDataTemplate;
        }
        
        if (obj is NewCardInfo)
        {
            return NewCardInfoDataTemplate;
        }
        
        // Reached only when neither type check matches, including for null, so ordinary card items
        // use the base selector's template.
        return base.OnSelectTemplate(obj, container);
    }
}
