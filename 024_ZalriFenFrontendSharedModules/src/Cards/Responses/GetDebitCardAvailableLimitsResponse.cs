/*
 * Returns the debit card limit options as DebitCardAvailableLimitInfoModel entries, alongside a
 * message and a GeneralResultCode result.
 */
using QuaroNo.Response;
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class GetDebitCardAvailableLimitsResponse : ResponseBase<GeneralResultCode> {

    public List<DebitCardAvailableLimitInfoModel> OptionsLimits { get; set; }
    public MessageModel Message { get; set; }
  }
}
