/*
 * Declares nothing beyond the general result code from ResponseBase.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Transfers.Response
{
    public class StoreTransferInternationalResponse : ResponseBase<GeneralResultCode>
    {
    }
}
