/*
 * Finish step of raising the fiscal ceiling; it adds nothing to SignFinishRequestBase.
 */
using ZalriFen.Frontend.Shared.Communication.Request;
namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Requests
{
    public class RaiseFiscalCeilingSignFinishRequest : SignFinishRequestBase
    {
    }
}
