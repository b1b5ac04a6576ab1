/*
 * Describes one account creation type that may be offered, with short and extended texts for the
 * type, general short and extended info, and regulations info.
 */
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Enums;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models
{
    public class AllowedTypeModel
    {
        public BankAccountCreationType Type { get; set; }
        public string TypeInfo { get; set; }
        public string TypeExtendedInfo { get; set; }
        public string Info { get; set; }
        public string ExtendedInfo { get; set; }
        public string RegulationsInfo { get; set; }
    }
}
