using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Transfers.Enums;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace ZalriFen.Frontend.Shared.Modules.Transfers.Request
{
    /// <summary>
    /// Stores a checked SEPA transfer; send TransferHashedId for a new transfer or TransferToken
    /// for one from a template.
    /// </summary>
    public class StoreTransferSepaRequest : RequestBase
    {
        /// <summary>
        /// Value from CheckTransferSepaResponse.TransferHashedId.
        /// </summary>
        public string TransferHashedId { get; set; } // When transfer is made from scratch

        // When a transfer is made from a previous/template transfer; he will explicitly send the token needed to perform the SIGN action.
        public string TransferToken { get; set; }

        /// <summary>
        /// Beneficiary to use; SaveBeneficiary also keeps it in the beneficiary list.
        /// </summary>
        public BeneficiaryModel Beneficiary { get; set; }
        public BeneficiaryType BeneficiaryType { get; set; }
        public bool SaveBeneficiary { get; set; }
        /// <summary>
        /// When true the transfer is kept to sign later.
        /// </summary>
        public bool SaveTransferForLater { get; set; }
    }
}
