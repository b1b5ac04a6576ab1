using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Request
{
    /// <summary>
    /// Completes the deletion begun by DeleteTransactionInProgressSignStartRequest.
    /// </summary>
    public class DeleteTransactionInProgressSignFinishRequest : RequestBase
    {
        /// <summary>
        /// Response from eid application or challenge response approach
        /// </summary>
        public string Signature { get; set; }

        /// <summary>
        /// Store the mean by which the authentication was done. (Normal / Biometric / Applock / ...)
        /// </summary>
        public AuthenticationMethod AuthenticationMethod { get; set; }
    }
}
