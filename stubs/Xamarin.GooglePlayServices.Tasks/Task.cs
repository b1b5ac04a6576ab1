// Stand-in for the Xamarin.GooglePlayServices.Tasks binding (Android.Gms.Tasks): a task of Play services, holding the
// result it was completed with.
namespace Android.Gms.Tasks
{
    public class Task : Java.Lang.Object
    {
        Java.Lang.Object result;

        public bool IsComplete { get; private set; }

        public bool IsSuccessful => IsComplete;

        public Java.Lang.Object Result => result;

        public static Task FromResult(Java.Lang.Object result) => new Task { result = result, IsComplete = true };
    }
}
