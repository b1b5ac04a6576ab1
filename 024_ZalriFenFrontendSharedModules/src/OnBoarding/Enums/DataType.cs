/*
 * Holds a single data type, Bool = 1, so the default value 0 names no member.
 */
namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums
{
    public enum DataType
    {
        Bool = 1
    }
}
