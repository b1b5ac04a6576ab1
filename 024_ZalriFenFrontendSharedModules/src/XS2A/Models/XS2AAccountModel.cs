using ZalriFen.Frontend.Shared.Modules.XS2A.Enums;

namespace ZalriFen.Frontend.Shared.Modules.XS2A.Models
{
    /// <summary>
    /// One account in an AIS consent, with the access type granted and its description for display.
    /// </summary>
    public class XS2AAccountModel
    {
        /// <summary>
        /// Iban
        /// </summary>
        public string BankAccountNumber { get; set; }

        /// <summary>
        /// Type description of account
        /// </summary>
        public string BankAccountTypeDescription { get; set; }

        /// <summary>
        /// Name of account
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Readable consent type
        /// </summary>
        public ConsentAccountType ConsentAccountType { get; set; }

        /// <summary>
        /// Description of consent type
        /// </summary>
        public string ConsentAccountTypeDescription { get; set; }
    }
}
