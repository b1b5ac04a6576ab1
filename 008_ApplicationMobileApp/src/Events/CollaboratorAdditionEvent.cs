/*
 * Prism event carrying a CollaboratorUploadDTO to its subscribers.
 */
using Application.MobileApp.DTOs;
using Prism.Events;

namespace Application.MobileApp.Events
{
    public class CollaboratorAdditionEvent : PubSubEvent<CollaboratorUploadDTO>
    {

    }
}
