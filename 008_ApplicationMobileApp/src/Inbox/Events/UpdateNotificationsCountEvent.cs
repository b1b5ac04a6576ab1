/*
 * Prism pub/sub event whose payload is a single int.
 */
using Prism.Events;

namespace Application.MobileApp.Inbox.Events
{
    public class UpdateNotificationsCountEvent : PubSubEvent<int>
    {
    }
}
