/*
 * Request for the beneficiary list that carries one BeneficiariesFilter value.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Request
{
    public class GetBeneficiariesRequest : RequestBase
    {
        public BeneficiariesFilter Filter { get; set; }
    }
}
