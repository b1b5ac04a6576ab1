using MobileApp.Shared.Models.Banking.BankAccounts;
using MobileApp.Shared.Models.Cards;
using MobileApp.Shared.Models.Cards.NewCards;
using MobileApp.Shared.Models.Popup;
using MobileApp.Shared.Resources.Pages;
using MobileApp.Shared.ViewModels.Cards;
using MobileApp.Shared.ViewModels.Cards.NewCard;
using QuaroNo.Response;
using DrameLix.Extensions;
using DrameLix.Frontend.Shared.ViewModels.Tools;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;

namespace MobileApp.Shared.Views.Phone.Cards.NewCard;

public partial class AutoReplaceCardPage : BaseContentPage
{
}
