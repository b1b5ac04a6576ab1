using System;

namespace MobileApp.Model
{
    /// <summary>
    /// Pairs a field name with a time of day for a popup.
    /// </summary>
    public class RequestPopupWorkTime
    {
        public string FiledName { get; set; }
        public TimeSpan Time { get; set; }
    }
}
