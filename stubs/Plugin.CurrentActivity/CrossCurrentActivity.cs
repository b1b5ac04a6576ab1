// Stand-in for the Plugin.CurrentActivity package: the activity in the foreground and the application context,
// read from the Mono.Android stand-in's device.
using Android.App;
using Android.Content;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        Context AppContext { get; }
        void Init(Application application);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    sealed class CurrentActivityImplementation : ICurrentActivity
    {
        Activity activity;

        public Activity Activity
        {
            get => activity ?? AndroidDevice.Current.ForegroundActivity;
            set => activity = value;
        }

        public Context AppContext => Application.Context;

        public void Init(Application application) { }
    }
}
