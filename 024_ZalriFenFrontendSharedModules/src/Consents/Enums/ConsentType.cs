/*
 * Consent kinds; Ewl is zero and so the default.
 */
namespace ZalriFen.Frontend.Shared.Modules.Consents.Enums
{
    public enum ConsentType
    {
        Ewl,
        Payconiq
    }
}
