using System;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Request
{
    /// <summary>
    /// Starts deleting an in-progress transaction; it is identified by BankAccountNumber together
    /// with HashedId.
    /// </summary>
    public class DeleteTransactionInProgressSignStartRequest : RequestBase
    {
        /// <summary>
        /// Origin account number of transaction in progress we want to delete.
        /// </summary>
        public string BankAccountNumber { get; set; }

        /// <summary>
        /// Transaction in progress hashed id, that we want to remove
        /// </summary>
        public string HashedId { get; set; }

        /// <summary>
        /// Challenge calculated on the client that needs to be equal to the challenge calculated on the server, used for challenge response approach
        /// </summary>
        public string ClientCalculatedChallenge { get; set; }

        /// <summary>
        /// Tuple of metadata hash value and content of installation file
        /// </summary>
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }

        /// <summary>
        /// Sent from the client to indicate biometric login is available as authentication mean.
        /// Returned as false by the server when no secret is available yet or when biometric entitlement is unavailable.
        /// </summary>
        public bool BiometricAuthenticationAvailable { get; set; }
    }
}
