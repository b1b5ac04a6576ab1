/*
 * Returns a list of BankAccountCreationInfo items for the carousel and a flag for whether KYC is
 * required; the list is null unless set.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Responses
{
    public class GetBankAccountCarouselConfigResponse : ResponseBase<GeneralResultCode>
    {
        public List<BankAccountCreationInfo> BankaccountCreationInfos { get; set; }
        public bool IsKycRequired { get; set; }
    }
}
