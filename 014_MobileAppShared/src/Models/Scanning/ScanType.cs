namespace MobileApp.Shared.Models.Scanning
{
    /// <summary>
    /// Defines the types of barcodes that the user can scan.
    /// </summary>
    public enum ScanType
    {
        /// <summary>
        /// The scan type picks which parser is used for the scanned code.
        /// </summary>
        Payment,
        RegistrationOnline,
        RegistrationOffice
    }
}
