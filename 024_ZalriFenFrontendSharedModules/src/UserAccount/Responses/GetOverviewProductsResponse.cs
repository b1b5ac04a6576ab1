/*
 * Response with card, account, investment and loan counts plus a credit card statement flag, each
 * with a success flag; it uses the non-generic ResponseBase, unlike its sibling responses.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.UserAccount.Responses
{
    public class GetOverviewProductsResponse : ResponseBase
    {
        public int CountCards { get; set; }
        public int CountAccounts { get; set; }
        public int CountInvestments { get; set; }
        public int CountLoans { get; set; }
        public bool IsCreditCardStatementAvailable { get; set; }
        public bool IsCountCardsSucces { get; set; }
        public bool IsCountAccountsSucces { get; set; }
        public bool IsCountInvestmentsSucces { get; set; }
        public bool IsCountLoansSucces { get; set; }
        public bool IsCreditCardStatementAvailableSucces { get; set; }

        public MessageModel Message { get; set; }
    }
}
