/*
 * Request for the PDF of one condition; it passes the whole ConditionModel rather than an id.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Requests
{
    public class GetBankAccountConditionPdfRequest : RequestBase
    {
        public ConditionModel Condition { get; set; }
    }
}
