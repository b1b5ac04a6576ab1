namespace MobileApp.Shared.Models.Authentication
{
    /// <summary>
    /// Defines the different types of signings possible in the app.
    /// </summary>
    public enum ScaSignType
    {
        /// <summary>
        /// Selects which signer GetSigner returns and which flow InitiateSigning runs; ShowBalance
        /// also needs signing.
        /// </summary>
        Transfer,       // The user is making/signing a transfer.
        StoredTransfer, // The user is signing a stored transfer.
        MobilePayment,  // The user is signing a mobile payment
        ShowBalance     // The user is viewing the balance of an account
    }
}
