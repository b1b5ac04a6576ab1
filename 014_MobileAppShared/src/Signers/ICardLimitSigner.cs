/*
 * Extends ISigner with Prepare taking a CardInfoModel card and a CardLimit.
 */
using MobileApp.Shared.Models.Card;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.Signers;

public interface ICardLimitSigner : ISigner
{
    void Prepare(CardInfoModel card, CardLimit limit);
}
