/*
 * Prism event carrying a ContactDTO to its subscribers.
 */
using Application.MobileApp.DTOs;
using Prism.Events;


namespace Application.MobileApp.Events
{
    public class ContactAdditionEvent : PubSubEvent<ContactDTO>
    {

    }
}
