/*
 * Prism event carrying a TaskDTO to its subscribers.
 */
using Application.MobileApp.DTOs;
using Prism.Events;

namespace Application.MobileApp.Events
{
    public class UpdateTaskEvent : PubSubEvent<TaskDTO>
    {

    }
}
