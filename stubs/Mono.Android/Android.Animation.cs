// Stand-in for Mono.Android's Android.Animation namespace: the state-list animator a view may carry.
namespace Android.Animation
{
    public class StateListAnimator : Java.Lang.Object
    {
    }
}
