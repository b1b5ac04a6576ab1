// Stand-in for the Xamarin.AndroidX.Fragment binding: the FragmentActivity base the heads' activities derive
// from.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : AndroidX.Activity.ComponentActivity
    {
        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public FragmentManager SupportFragmentManager { get; } = new FragmentManager();
    }

    public class Fragment : Java.Lang.Object
    {
    }

    public class DialogFragment : Fragment
    {
        public Android.App.Dialog Dialog { get; protected set; }
    }

    /// <summary>The fragments of an activity; the lifecycle callbacks registered with it, for its fragments to report to.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        readonly List<FragmentLifecycleCallbacks> lifecycleCallbacks = new List<FragmentLifecycleCallbacks>();

        /// <summary>Child fragment managers do not exist here, so <paramref name="recursive"/> changes nothing.</summary>
        public void RegisterFragmentLifecycleCallbacks(FragmentLifecycleCallbacks cb, bool recursive) => lifecycleCallbacks.Add(cb);

        public abstract class FragmentLifecycleCallbacks : Java.Lang.Object
        {
            public virtual void OnFragmentStarted(FragmentManager fm, Fragment f) { }
        }
    }
}

namespace AndroidX.Activity
{
    public class ComponentActivity : AndroidX.Core.App.ComponentActivity
    {
        public ComponentActivity() { }
        protected ComponentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
