/*
 * Prism event carrying a TaskFilterApplicationDTO to its subscribers.
 */
using Prism.Events;

namespace Application.MobileApp.Events
{
    public class TaskFilterApplicationEvent : PubSubEvent<TaskFilterApplicationDTO>
    {

    }
}
