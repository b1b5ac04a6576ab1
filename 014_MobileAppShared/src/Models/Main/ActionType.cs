/*
 * Three main action kinds; Transfer is 0 and so the default.
 */
namespace MobileApp.Shared.Models.Main
{
    public enum ActionType
    {
        Transfer, Receive, Pay
    }
}
