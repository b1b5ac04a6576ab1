/*
 * Response typed on GeneralResultCode through ResponseBase, adding one MessageModel property.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Response
{
    public class CreateBeneficiaryResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
