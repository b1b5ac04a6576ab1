/*
 * Request that carries a list of hashed payment file identifier strings, presumably for the files
 * to delete, and nothing else of its own.
 */
using System.Collections.Generic;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests
{
    public class DeletePaymentFilesRequest : RequestBase
    {
        public List<string> HashedIds { get; set; }
    }
}
