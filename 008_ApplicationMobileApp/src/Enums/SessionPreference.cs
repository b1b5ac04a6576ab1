/*
 * Names two session flags: IsEmailVerified is 0 and IsLogged is 1.
 */
namespace Application.MobileApp.Enums
{
    public enum SessionPreference
    {
        IsEmailVerified,
        IsLogged,
    }
}
