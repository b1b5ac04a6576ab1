/*
 * Returns the temporary-limit validation result on the non-generic ResponseBase: the allowed limit
 * amounts as decimals, a list of hashed ids and a message.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class ModifyCreditCardTemporaryLimitValidateResponse : ResponseBase {

    public List<decimal> UsageLimitsCardApplicant { get; set; }
    public List<string> HashedIds { get; set; }
    public MessageModel Message { get; set; }

  }
}
