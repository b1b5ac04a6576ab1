namespace MobileApp.Model
{
    /// <summary>
    /// Decrypted card data response object
    /// </summary>
    public class DecryptedResponseData
    {
        /// <summary>
        /// Holds the decrypted card data as a plain string.
        /// </summary>
        public string DecryptedData { get; set; }
        /// <summary>
        /// New Field added for Bin Checker module
        /// DebitCredit : Credit
        /// UpadetedDate : the date and time service was last called to determine the type of card.
        /// Checksum : This is calculated by algorithm based on given card number, and it checks the validity of card
        /// </summary>
        public string BinResponse { get; set; }
        /// <summary>
        /// Defaults to false when the response omits it.
        /// </summary>
        public bool IsLevel2 { get; set; }
        /// <summary>
        /// Indicate the card is pinless debit or not
        /// </summary>
        public bool IsPinlessDebit { get; set; }

        /// <summary>
        /// Actual card type with debit or credit
        /// e.g., VisaCreditLevel2
        /// </summary>
        public string CardType { set; get; }

        /// <summary>
        /// Actual card type without debit or credit
        /// e.g., Visa
        /// </summary>
        public string ActualCardType { get; set; }

        /// <summary>
        /// StarData for custom level rates
        /// </summary>
        public string NetworkIndicator { get; set; }
        /// <summary>
        /// A single string, with no list structure enforced by this class.
        /// </summary>
        public string NetworkList { get; set; }
    }
}
