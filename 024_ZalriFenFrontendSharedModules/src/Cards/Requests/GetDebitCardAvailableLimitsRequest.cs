/*
 * Request identifying a debit card by Pan and PanSequenceNumber, the same pair that CardInfoModel
 * exposes.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class GetDebitCardAvailableLimitsRequest : RequestBase
    {
        #region Properties
        public string Pan { get; set; }
        public int PanSequenceNumber { get; set; }
        #endregion
    }
}
