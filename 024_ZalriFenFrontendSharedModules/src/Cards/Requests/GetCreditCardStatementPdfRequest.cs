/*
 * Request naming a statement by HashedId and StatementDate, together with the card's
 * CreditCardInfoModel; CreditCardStatementInfoModel holds values of both types.
 */
using System;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class GetCreditCardStatementPdfRequest : RequestBase
    {
        public string HashedId { get; set; }
        public CreditCardInfoModel CreditCardInfo { get; set; }
        public DateTime StatementDate { get; set; }
    }
}
