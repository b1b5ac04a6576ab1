/*
 * Actions on an announcement; None is zero and so the default.
 */
namespace ZalriFen.Frontend.Shared.Modules.Communication.Enums
{
    public enum AnnouncementActionType
    {
        None,
        Open,
        Close
    }
}
