/*
 * Holds five package-name strings, one property per linked app, together with a general result
 * code and a message model.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Session.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Session.Responses
{
    public class GetLinkedAppInfoResponse : ResponseBase<GeneralResultCode>
    {
        public string MobileAtSelvezoPackageName { get; set; }
        public string MobileProAtSelvezoPackageName { get; set; }
        public string VerzekerenAtSelvezoPackageName { get; set; }
        public string BeleggenAtSelvezoPackageName { get; set; }
        public string PayconiqPackageName { get; set; }
        public MessageModel Message { get; set; }
    }
}
