/*
 * Message read states; Unread is zero, so an unset status reads as Unread.
 */
namespace ZalriFen.Frontend.Shared.Modules.Communication.Enums
{
    public enum CommunicationMessageStatus
    {
        Unread,
        Read,
        Deleted,
        AlwaysUnread,
        AlwaysRead
    }
}
