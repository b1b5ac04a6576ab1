using DrameLix;

namespace MobileApp.Shared.Processors
{
    /// <summary>
    /// Handles processing of the receiver of a transfer.
    /// </summary>
    public interface ITransferToProcessor
    {
        /// <summary>
        /// Returns whether the accountnumber is or can be converted to an IBAN.
        /// </summary>
        bool IsSepaIban(string account);

        /// <summary>
        /// Returns, if applicable, the 2 letter ISO coutry/sepa code.
        /// </summary>
        string GetSepaIso(string account);

        /// <summary>
        /// Validates the IBAN.
        /// </summary>
        (bool isValid, string formattedIban) ValidateIban(string iban);

        /// <summary>
        /// Validates and converts the BBAN to IBAN.
        /// </summary>
        (bool isValid, string formattedIban) ValidateAndConvertBban(string bban);
    }
}
