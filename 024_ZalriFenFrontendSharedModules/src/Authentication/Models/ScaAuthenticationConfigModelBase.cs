/*
 * Abstract root of the Itsme, Pki, SkipSigning and Ucr config models, adding a shared message.
 */
using QuaroNo.Models;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Authentication.Models
{
    public abstract class ScaAuthenticationConfigModelBase : ModelBase
    {
        public MessageModel Message { get; set; }
    }
}
