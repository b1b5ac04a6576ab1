/*
 * Start step of raising the fiscal ceiling; it adds nothing to SignStartResponseBase.
 */
using ZalriFen.Frontend.Shared.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Responses
{
    public class RaiseFiscalCeilingSignStartResponse : SignStartResponseBase
    {
    }
}
