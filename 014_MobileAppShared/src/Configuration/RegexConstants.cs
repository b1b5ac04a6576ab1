namespace MobileApp.Shared.Configuration;
/// <summary>
/// Each pattern is anchored with ^ and $, so the whole input must consist of the listed characters,
/// not just part of it. Every pattern except ModifyBankAccountUserDescriptionRegex uses *, so it
/// also accepts an empty string. Only that pattern limits length, to 0 to 35 characters. The first
/// seven patterns are identical but separate, so editing one leaves the others unchanged.
/// </summary>
public static class RegexConstants
{
    /// <summary>
    /// Regex for the content of a free statement
    /// </summary>
    public const string FreeStatementRegex = "^[0-9a-zA-Z ëéèêàäâùúüïöÿç&/\\#$%_@=()*+-.?{},:;!]*$";

    /// <summary>
    /// Regex for the recipient's name
    /// </summary>
    public const string TransferToNameRegex = "^[0-9a-zA-Z ëéèêàäâùúüïöÿç&/\\#$%_@=()*+-.?{},:;!]*$";

    /// <summary>
    /// Regex for the beneficiary of the transfer
    /// </summary>

    public const string BeneficiaryNameRegex = "^[0-9a-zA-Z ëéèêàäâùúüïöÿç&/\\#$%_@=()*+-.?{},:;!]*$";

    /// <summary>
    /// Regex for the beneficiary's street
    /// </summary>
    public const string BeneficiaryStreetRegex = "^[0-9a-zA-Z ëéèêàäâùúüïöÿç&/\\#$%_@=()*+-.?{},:;!]*$";

    /// <summary>
    /// Regex for the beneficiary's postal code
    /// </summary>
    public const string BeneficiaryPostalCodeRegex = "^[0-9a-zA-Z ëéèêàäâùúüïöÿç&/\\#$%_@=()*+-.?{},:;!]*$";

    /// <summary>
    /// Regex for the beneficiary's city
    /// </summary>
    public const string BeneficiaryCityRegex = "^[0-9a-zA-Z ëéèêàäâùúüïöÿç&/\\#$%_@=()*+-.?{},:;!]*$";

    /// <summary>
    /// Regex for the content of a search
    /// </summary>
    public const string SearchRegex = "^[0-9a-zA-Z ëéèêàäâùúüïöÿç&/\\#$%_@=()*+-.?{},:;!]*$";

    /// <summary>
    /// Regex for digit without newlines
    /// </summary>
    public const string DigitRegex = "^[0-9]*$";

    /// <summary>
    /// Regex for alterable portion of user description account
    /// </summary>
    public const string ModifyBankAccountUserDescriptionRegex = "^[A-z0-9 ëéèêàäâùúüïöçÿ&#$%()*+,\\-./:;=?_@!{}']{0,35}$";
}
