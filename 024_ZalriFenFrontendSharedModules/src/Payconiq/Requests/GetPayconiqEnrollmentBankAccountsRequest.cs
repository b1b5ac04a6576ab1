/*
 * Parameterless request; its empty constructor does nothing beyond the base class.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Payconiq.Requests
{
    public class GetPayconiqEnrollmentBankAccountsRequest : RequestBase
    {
        public GetPayconiqEnrollmentBankAccountsRequest()
        {
        }
    }
}
