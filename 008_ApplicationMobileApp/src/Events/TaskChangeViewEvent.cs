/*
 * Prism event carrying a TaskChangeViewApplicationDTO to its subscribers.
 */
using Prism.Events;

namespace Application.MobileApp.Events
{
    public class TaskChangeViewEvent : PubSubEvent<TaskChangeViewApplicationDTO>
    {

    }
}
