/*
 * Request derived from RequestBase that carries three strings: a ValidationId, a client-calculated
 * challenge and the Pan selected for signing.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Request
{
    public class BeneficiarySignStartRequest : RequestBase
    {
        public string ValidationId { get; set; }
        public string ClientCalculatedChallenge { get; set; }
        public string SelectedPanForUcrSigning { get; set; }
    }
}
