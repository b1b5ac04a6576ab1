using MobileApp.Logic;

namespace MobileApp.Specific.Logic.ObvaDex
{
    /// <summary>
    /// The part of the ObvaDex module that the content's model reads (DataContent, LogicState): whether the
    /// device is a shared time clock, which the content says by the role it gives the device's account. The
    /// module's pages are of the Xamarin.Forms generation (Specific/Logic/ObvaDex/ObvaDexManager.cs).
    /// </summary>
    public static class ObvaDexManager
    {
        public const string TimeClockRole = "TimeClock";

        public static bool IsTimeClockMode => LogicState.CurrentDataContent?.Roles?.Contains(TimeClockRole) == true;
    }
}
