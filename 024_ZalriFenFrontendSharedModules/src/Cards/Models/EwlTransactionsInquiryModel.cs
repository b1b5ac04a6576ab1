/*
 * Pairs a list of EwlCreditCardExpensesInfoModel entries, null until assigned, with a MessageModel
 * named for the no-expenses case.
 */
using System.Collections.Generic;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Models
{
    public class EwlTransactionsInquiryModel
    {
        #region Properties

        public List<EwlCreditCardExpensesInfoModel> TransactionsAndAuthorizations { get; set; }
        public MessageModel MessageNoExpenses { get; set; }
        #endregion Properties
    }
}
