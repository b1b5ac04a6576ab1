/*
 * Extends ISigner with Prepare taking a CreditCardInfoModel; INewCardPinSigner is the debit
 * counterpart.
 */
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.Signers;

public interface INewCreditCardPinSigner : ISigner
{
    void Prepare(CreditCardInfoModel card);
}
