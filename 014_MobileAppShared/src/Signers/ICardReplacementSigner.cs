/*
 * Extends ISigner with Prepare taking a debit card, a CardRenewalReason and the
 * cardRenewalWithRisk flag.
 */
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.Signers;

public interface ICardReplacementSigner : ISigner
{
    void Prepare(DebitCardInfoModel card, CardRenewalReason cardRenewalReason, bool cardRenewalWithRisk);
}
