/*
 * Prism event carrying an int payload to its subscribers.
 */
using Prism.Events;

namespace Application.MobileApp.Events
{
    public class UpdateInvitationsCountEvent : PubSubEvent<int>
    {

    }
}
