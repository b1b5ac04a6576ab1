/*
 * Request with no parameters for the account types the user may create.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Requests
{
    public class GetAllowedBankAccountTypesRequest : RequestBase
    {
    }
}
