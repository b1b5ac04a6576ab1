/*
 * Request derived from RequestBase carrying one CardNumber string.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class ModifyCreditCardTemporaryLimitValidateRequest : RequestBase
    {
        public string CardNumber { get; set; }
    }
}
