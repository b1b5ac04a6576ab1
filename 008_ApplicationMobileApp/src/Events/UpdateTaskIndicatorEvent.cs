/*
 * Prism event carrying an UpdateTaskIndicatorDTO to its subscribers.
 */
using Prism.Events;


namespace Application.MobileApp.Events
{
    public class UpdateTaskIndicatorEvent : PubSubEvent<UpdateTaskIndicatorDTO>
    {

    }
}
