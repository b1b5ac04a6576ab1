/*
 * Finish step of raising the fiscal ceiling; it adds nothing to SignFinishResponseBase.
 */
using ZalriFen.Frontend.Shared.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Responses
{
    public class RaiseFiscalCeilingSignFinishResponse : SignFinishResponseBase
    {
    }
}
