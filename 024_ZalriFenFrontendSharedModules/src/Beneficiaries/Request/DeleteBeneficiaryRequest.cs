/*
 * Request naming, by account number, the beneficiary to delete.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Request
{
    public class DeleteBeneficiaryRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }
    }
}
