/*
 * Asks for the direct debits of the bank account numbers in the list.
 */
using System.Collections.Generic;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Requests
{
    public class GetDirectDebitsRequest : RequestBase
    {
        public List<string> BankAccountNumbers { get; set; }
    }
}
