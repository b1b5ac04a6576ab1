/*
 * Return key kinds numbered from zero to eleven; Default is zero, the value an unset field holds.
 */
namespace MobileApp.Common.Enums
{
    public enum ReturnKeyType
    {
        Default = 0,
        Go = 1,
        Google = 2,
        Join = 3,
        Next = 4,
        Route = 5,
        Search = 6,
        Send = 7,
        Yahoo = 8,
        Done = 9,
        EmergencyCall = 10,
        Continue = 11
    }
}
