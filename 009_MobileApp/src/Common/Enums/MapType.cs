/*
 * Map display kinds; Street is zero and is therefore the default.
 */
namespace MobileApp.Common.Enums
{
    public enum MapType
    {
        Street = 0,
        Satellite = 1,
        Hybrid = 2
    }
}
