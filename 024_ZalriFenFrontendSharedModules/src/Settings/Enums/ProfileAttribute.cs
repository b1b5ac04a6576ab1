/*
 * Four profile attributes, numbered from EmailAddress at 0 through CellPhoneNumber at 3.
 */
namespace ZalriFen.Frontend.Shared.Modules.Settings.Enums
{
    public enum ProfileAttribute
    {
        EmailAddress,
        UserPreferences,
        PhoneNumber,
        CellPhoneNumber
    }
}
