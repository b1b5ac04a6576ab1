/*
 * Request carrying the requested CardType and a ConditionModel from the BankAccountCreation
 * module, for a conditions PDF.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class RequestNewCreditCardGetConditionPdfRequest : RequestBase
    {
        public CardType RequestedCardType { get; set; }
        public ConditionModel Condition { get; set; }
    }
}
