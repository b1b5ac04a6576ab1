/*
 * Response to the Srd2 preference change: a message plus the base result code.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Response
{
    public class ModifyInvestmentSrdMessagesPreferenceResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
