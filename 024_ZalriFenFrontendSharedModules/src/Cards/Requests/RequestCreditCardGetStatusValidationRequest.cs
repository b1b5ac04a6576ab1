/*
 * Request carrying a list of HashedIds, which is null unless assigned.
 */
using System.Collections.Generic;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class RequestCreditCardGetStatusValidationRequest : RequestBase
    {
        public List<string> HashedIds { get; set; }
    }
}
