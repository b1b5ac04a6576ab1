/*
 * Carries a user's account summary: display name, card and address details, product count,
 * available funds and test-account flag.
 */
namespace MobileApp.BLL
{
    public class AccountStatusOutput
    {
        public string DisplayName { get; set; }
        public string CreditCardDetails { get; set; }
        public string AddressDetails { get; set; }
        public string FormattedAddress { get; set; }
        public long ProductCount { get; set; }
        public decimal FundsAvailable { get; set; }
        public bool IsTestAccount { get; set; }
        /// <summary>
        /// Builds the greeting from DisplayName; a null name yields "Welcome ".
        /// </summary>
        public string DisplayText => $"Welcome {DisplayName}";
    }
}
