/*
 * Non-generic Prism event: it is published without any payload.
 */
using Prism.Events;


namespace Application.MobileApp.Events
{
    public class FolderEliminationEvent : PubSubEvent
    {
        
    }
}
