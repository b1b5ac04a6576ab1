/*
 * Plain model that holds a bank account number and a name, both as strings.
 */
namespace ZalriFen.Frontend.Shared.Modules.Qr.Models.Bancontact
{
    public class QrTransferBancontactBankAccountModel
    {
        public string BankAccountNumber { get; set; }
        public string Name { get; set; }
    }
}
