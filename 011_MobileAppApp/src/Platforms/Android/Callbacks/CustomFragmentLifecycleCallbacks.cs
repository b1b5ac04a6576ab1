using AndroidX.Fragment.App;

namespace MobileApp.App.Platforms.Android.Callbacks;

/// <summary>
/// Fragment lifecycle callbacks that hand each started fragment, with its fragment manager, to an action.
/// </summary>
public class CustomFragmentLifecycleCallbacks : FragmentManager.FragmentLifecycleCallbacks
{
    private readonly Action<FragmentManager, Fragment> _onFragmentStarted;

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomFragmentLifecycleCallbacks"/> class.
    /// </summary>
    /// <param name="onFragmentStarted">Called once a fragment is started; a dialog fragment's dialog exists by then.</param>
    public CustomFragmentLifecycleCallbacks(Action<FragmentManager, Fragment> onFragmentStarted)
    {
        _onFragmentStarted = onFragmentStarted;
    }

    public override void OnFragmentStarted(FragmentManager fm, Fragment f)
    {
        base.OnFragmentStarted(fm, f);
        _onFragmentStarted(fm, f);
    }
}
