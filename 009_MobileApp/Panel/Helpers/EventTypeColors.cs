using MobileApp.Model;
using System.Collections.Generic;

namespace MobileApp.Helpers
{
    /// <summary>
    /// Background and text colours of the panel event types (type_code_id): 1 alarm, 2 open (disarm),
    /// 3 restore (arm / back to normal).
    /// </summary>
    public static class EventTypeColors
    {
        public static readonly List<EventTypeColor> EventTypeColorsList = new List<EventTypeColor>
        {
            new EventTypeColor { TypeCode = 1, Color = AppConstants.EVENT_COLOR_FOR_ALARM, TextColor = AppConstants.WhiteColor },
            new EventTypeColor { TypeCode = 2, Color = AppConstants.EVENT_COLOR_FOR_OPEN, TextColor = AppConstants.WhiteColor },
            new EventTypeColor { TypeCode = 3, Color = AppConstants.EVENT_COLOR_FOR_RESTORE, TextColor = AppConstants.BlackColor }
        };
    }
}
