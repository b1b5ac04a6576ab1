/*
 * Returns the validation result for a new credit card: permanent usage limit amounts as decimals,
 * hashed ids and a message.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class RequestNewCreditCardValidateResponse : ResponseBase {

    public List<decimal> PermanentUsageLimitsCardApplicant { get; set; }
    public List<string> HashedIds { get; set; }
    public MessageModel Message { get; set; }
  }
}
