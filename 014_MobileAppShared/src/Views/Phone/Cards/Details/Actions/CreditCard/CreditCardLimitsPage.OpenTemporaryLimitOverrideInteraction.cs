using MobileApp.Shared.ViewModels.Cards.Details.Actions.CreditCard;
using CommunityToolkit.Maui;
using MobileApp.Shared.Mvvm;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace MobileApp.Shared.Views.Phone.Cards.Details.Actions.CreditCard;

public partial class CreditCardLimitsPage : BaseContentPage
{
    /* Interactions */
    public static readonly BindableProperty OpenTemporaryLimitOverrideInteractionProperty
        = BindableProperty.Create(propertyName: nameof(OpenTemporaryLimitOverrideInteraction),
            returnType: typeof(IInteraction), declaringType: typeof(CreditCardLimitsPage), defaultValue: default,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnOpenTemporaryLimitOverrideInteractionPropertyChanged);
}
