/*
 * Holds the first and last name of one holder of the other bank's account.
 */
namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Models
{
    public class BankSwitchAccountHolderModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
