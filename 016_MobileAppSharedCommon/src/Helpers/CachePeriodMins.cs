/*
 * Each value is a number of minutes; Day is 1440, twenty-four hours.
 */
namespace MobileApp.Shared.Common.Helpers
{
    public enum CachePeriodMins
    {
        One = 1,
        Five = 5,
        HalfHour = 30,
        Hour = 60,
        Day = 1440
    }
}
