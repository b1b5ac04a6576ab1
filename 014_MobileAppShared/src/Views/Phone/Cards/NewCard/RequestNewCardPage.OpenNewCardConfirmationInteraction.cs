/*
 * Declares a bindable IInteraction property on the new-card request page, so a binding can supply
 * the interaction that opens the new-card confirmation.
 */
#region Using frameworks
using Microsoft.Maui.Controls;
#endregion
#region Using project
using MobileApp.Shared.Mvvm;
#endregion

namespace MobileApp.Shared.Views.Phone.Cards.NewCard
{

    public partial class RequestNewCardPage : BaseContentPage
    {
        /// <summary>
        /// One-way binding with a null default; MAUI calls
        /// OnOpenNewCardConfirmationInteractionPropertyChanged with the page and the old and new
        /// values whenever the value changes.
        /// </summary>
        public static readonly BindableProperty OpenNewCardConfirmationInteractionProperty = BindableProperty.Create(nameof(OpenNewCardConfirmationInteraction), typeof(IInteraction), typeof(RequestNewCardPage), null, BindingMode.OneWay, propertyChanged: OnOpenNewCardConfirmationInteractionPropertyChanged);
    }
}
