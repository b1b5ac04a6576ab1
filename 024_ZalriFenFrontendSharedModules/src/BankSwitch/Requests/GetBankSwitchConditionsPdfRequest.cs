/*
 * Request for one bank switch condition PDF, named by its hashed id.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Requests
{
    public class GetBankSwitchConditionsPdfRequest : RequestBase
    {
        public string HashedId { get; set; }
    }
}
