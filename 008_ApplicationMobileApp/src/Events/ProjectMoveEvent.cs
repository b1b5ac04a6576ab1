/*
 * Prism event carrying a ProjectMoveDTO to its subscribers.
 */
using Application.MobileApp.DTOs;
using Prism.Events;

namespace Application.MobileApp.Events
{
    public class ProjectMoveEvent : PubSubEvent<ProjectMoveDTO>
    {

    }
}
