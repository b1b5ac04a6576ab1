/*
 * Bank account data attached to a stored transfer; StoredTransferModel uses it for both the debit
 * side and the credit side. It holds the account number and its descriptions, the holder name, the
 * BIC, the bank name and the address parts, all as strings.
 */
namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models
{
    public class StoredTransferBankAccountModel
    {
        public string BankAccountNumber { get; set; }

        public string BankAccountTypeDescription { get; set; }

        public string BankAccountUserDescription { get; set; }

        public string Name { get; set; }

        public string Bic { get; set; }

        public string Address { get; set; }

        public string Country { get; set; }

        public string CountryIso { get; set; }

        public string PostalCode { get; set; }

        public string City { get; set; }

        public string BankName { get; set; }
    }
}
