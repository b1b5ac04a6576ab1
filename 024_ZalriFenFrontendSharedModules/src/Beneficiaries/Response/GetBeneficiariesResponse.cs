/*
 * Response typed on GeneralResultCode that returns a list of BeneficiaryModel, three boolean flags
 * and a MessageModel.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Response
{
    public class GetBeneficiariesResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// Starts Beneficiaries as an empty list, so it is null only if a setter later assigns
        /// null.
        /// </summary>
        public GetBeneficiariesResponse()
        {
            Beneficiaries = new List<BeneficiaryModel>();
        }
        
        public List<BeneficiaryModel> Beneficiaries { get; set; }

        public bool CreateBeneficiaryNeedsSigning { get; set; }
        public bool IsBeneficiaryUcrSigningEnabled { get; set; }
        public bool CanManageBeneficiaries { get; set; }

        public MessageModel Message { get; set; }
    }
}
