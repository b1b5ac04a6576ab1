// Stand-in for the Xam.Plugins.Vibrate package: a machine has no vibrator, so a vibration is written to the console.
using System;
using Plugin.Vibrate.Abstractions;

namespace Plugin.Vibrate.Abstractions
{
    public interface IVibrate
    {
        void Vibration(TimeSpan? duration = null);
    }
}

namespace Plugin.Vibrate
{
    public static class CrossVibrate
    {
        public static IVibrate Current { get; } = new ConsoleVibrate();

        private class ConsoleVibrate : IVibrate
        {
            public void Vibration(TimeSpan? duration = null)
            {
                var length = duration ?? TimeSpan.FromMilliseconds(500);
                Console.WriteLine($"[vibrate {length.TotalMilliseconds:0} ms]");
            }
        }
    }
}
