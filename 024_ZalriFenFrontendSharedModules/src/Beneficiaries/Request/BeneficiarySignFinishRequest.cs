/*
 * Request derived from RequestBase that carries a single string, UcrResponse.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Request
{
    public class BeneficiarySignFinishRequest : RequestBase
    {
        public string UcrResponse { get; set; }
    }
}
