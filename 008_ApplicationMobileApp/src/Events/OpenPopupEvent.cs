/*
 * Prism event carrying a PopupName value to its subscribers.
 */
using Prism.Events;

namespace Application.MobileApp.Events
{
    public class OpenPopupEvent : PubSubEvent<PopupName>
    {

    }
}
