/*
 * Prism event carrying a bool payload to its subscribers.
 */
using Prism.Events;

namespace Application.MobileApp.Events
{
    public class RefreshDataEvent : PubSubEvent<bool>
    {

    }
}
