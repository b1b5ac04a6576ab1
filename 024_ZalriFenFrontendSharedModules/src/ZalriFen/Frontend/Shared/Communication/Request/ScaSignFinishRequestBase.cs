/*
 * Sign finish request that names the chosen AuthenticationMethod and carries a method-specific
 * parameters object, such as the Itsme, Pki or Ucr finish parameters.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Communication.Request.SignParameters;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Communication.Request
{

    public class ScaSignFinishRequestBase : RequestBase
    {
        public AuthenticationMethod AuthenticationMethod { get; set; }
        public SignFinishRequestParametersBase SignFinishRequestParameters { get; set; }
    }
}
