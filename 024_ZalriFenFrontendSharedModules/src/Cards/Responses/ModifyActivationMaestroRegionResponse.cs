/*
 * Carries only a message and the GeneralResultCode outcome of the Maestro region change.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class ModifyActivationMaestroRegionResponse : ResponseBase<GeneralResultCode> {

    public MessageModel Message { get; set; }
  }
}
