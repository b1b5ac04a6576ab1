/*
 * Five tab targets, valued 0 to 4 in declaration order.
 */
namespace MobileApp.Shared.Models.Main
{
    public enum TabTarget
    {
        Overview,
        Products,
        Paying,
        Communication,
        Profile
    }
}
