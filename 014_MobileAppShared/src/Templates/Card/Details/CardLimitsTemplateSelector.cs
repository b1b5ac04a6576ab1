/*
 * Maps each card-limit item to a template by its runtime type, choosing between a plain card-limit
 * template and a credit-card-limit template that are set as properties.
 */
using MobileApp.Shared.Models.Card;

namespace MobileApp.Shared.Templates.Card.Details;

public class CardLimitsTemplateSelector : DataTemplateSelector
{
    public DataTemplate CardLimitDataTemplate { get; set; }
    public DataTemplate CreditCardLimitDataTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        switch (item)
        {
            case CardLimit:
                return CardLimitDataTemplate;
            case CreditCardLimit:
                return CreditCardLimitDataTemplate;
        }

        // Null and every other type match no case and get null here.
        return null;
    }
}
