using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Messages.Cards;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.ViewModels;
using MobileApp.Shared.ViewModels.Cards.Details.Actions;

using Selvezo.MessageSystem;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.Views.Phone.Cards.Details.Actions;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RequestNewPinPage : BaseContentPage
{
    /// <summary>
    /// Prompts the confirmation that a new PIN should be requested. Then invokes the request with the confirmation message.
    /// </summary>
    public IInteraction? OpenNewPinConfirmationInteraction { get; set; }

    /// <summary>
    /// Bindings write this value through SetValue, which is what triggers the change callback.
    /// OneWay means the page reads the interaction from its binding source and never writes it
    /// back. It defaults to null until a binding supplies one.
    /// </summary>
    public static readonly BindableProperty OpenNewPinConfirmationInteractionProperty = BindableProperty.Create(
        nameof(OpenNewPinConfirmationInteraction), typeof(IInteraction), typeof(RequestNewPinPage), default(IInteraction), BindingMode.OneWay, propertyChanged: OnOpenNewPinConfirmationInteractionPropertyChanged);
}
