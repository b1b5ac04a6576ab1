/*
 * Prism event carrying a string payload to its subscribers.
 */
using Prism.Events;


namespace Application.MobileApp.Events
{
    public class FolderForProjectSelectionEvent : PubSubEvent<string>
    {

    }
}
