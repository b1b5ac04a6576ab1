/*
 * Extends ISigner with Prepare taking the card's DebitCardInfoModel as its only argument.
 */
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.Signers;

public interface INewCardPinSigner : ISigner
{
    void Prepare(DebitCardInfoModel card);
}
