/*
 * Describes one credit card statement: its HashedId, date, status and three download timestamps.
 * It implements IListItem; GetCreditCardStatementPdfRequest carries a HashedId and StatementDate
 * of the same types.
 */
using System;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Models
{
    public class CreditCardStatementInfoModel : IListItem
    {
        #region Properties
        public string HashedId { get; set; }
        public DateTime Date { get; set; }
        public CreditCardStatementStatus Status { get; set; }
        public DateTime WebserviceDownloadDate { get; set; }
        public DateTime ClientFirstDownloadDate { get; set; }
        public DateTime ClientLastDownloadDate { get; set; }
        #endregion
    }
}
