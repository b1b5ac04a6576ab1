namespace MobileApp.Shared.Models.Register
{
    /// <summary>
    /// Defines the different statuses during the input of the registration number / security code / confirmation code process.
    /// </summary>
    public enum RegisterInputActionStatus
    {
        /// <summary>
        /// Steps of registration input, in the order they happen; Fingerprint comes after Finished.
        /// </summary>
        Start, AboNrAndInstNr, Password, Confirm, Finished, Fingerprint
    }
}
