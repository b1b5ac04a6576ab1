/*
 * Request naming, by hashed id, the bank account creation to cancel.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Requests
{
    public class CancelBankAccountRequest : RequestBase
    {
        public string HashedId { get; set; }
    }
}
