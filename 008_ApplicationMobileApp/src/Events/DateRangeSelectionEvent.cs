/*
 * Prism event carrying a DateRangeSelectionDTO to its subscribers.
 */
using Prism.Events;

namespace Application.MobileApp.Events
{
    public class DateRangeSelectionEvent : PubSubEvent<DateRangeSelectionDTO> 
    {

    }
}
