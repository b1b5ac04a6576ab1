/*
 * Extends ISigner with Prepare for a credit card, taking the card, a CardRenewalReason, the
 * cardRenewalWithRisk flag and a BankAccountModel; ICardReplacementSigner is the debit counterpart
 * without the account.
 */
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.Signers;

public interface ICreditCardReplacementSigner : ISigner
{
    void Prepare(CreditCardInfoModel card, CardRenewalReason cardRenewalReason,
        bool cardRenewalWithRisk, BankAccountModel bankAccount);
}
