/*
 * Prism event carrying a DateTime payload to its subscribers.
 */
using Prism.Events;
using System;


namespace Application.MobileApp.Events
{
    public class SingleDateSelectionEvent : PubSubEvent<DateTime>
    {

    }
}
