/*
 * Navigation renderer for CustomNavigationPage that lets IAnimationPage pages refuse back
 * navigation, chooses fragment transition animations from the page's PageAnimationType, and
 * applies an asset typeface to the toolbar title. Init must run before the renderer is used: it
 * reaches the Xamarin.Forms registrar by reflection and registers this renderer for
 * CustomNavigationPage. OnPushAsync and OnPopViewAsync record lastPage, and SetupPageTransition
 * reads it through CurrentAnimationPage to choose the animations for the transaction being set up.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using AndroidX.Fragment.App;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using MobileApp.Ui.Controls;
using AndroidX.AppCompat.Widget;
using MobileApp.Ui.Navigation;
using MobileApp.Droid.Helpers;

namespace MobileApp.Droid.Control
{
    public class CustomNavigationRenderer : NavigationPageRenderer
    {
        Page lastPage;
        Context context;

        public CustomNavigationRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        /// <summary>
        /// The registrar type is looked up by its assembly-qualified name, so no compile-time
        /// reference to it is needed; Type.GetType returns null if the name does not resolve.
        /// </summary>
        private static readonly Type registrarType = Type.GetType("Xamarin.Forms.Internals.Registrar, Xamarin.Forms.Core");

        protected override Task<bool> OnPushAsync(Page view, bool animated)
        {
            lastPage = view;
            return base.OnPushAsync(view, animated);
        }

        protected override Task<bool> OnPopViewAsync(Page page, bool animated)
        {
            lastPage = page;

            // If the page cancels back and OnPopAllowed refuses, the pop stops: the task completes
            // with false and the base pop never runs. Otherwise the page is told it is destroyed
            // before the base pop runs.
            if (page is IAnimationPage animationPage)
            {
                if (animationPage.CancellableBack() && !animationPage.OnPopAllowed())
                {
                    return Task.FromResult(false);
                }

                animationPage.PageStateChangedDestroyed();
            }

            return base.OnPopViewAsync(page, animated);
        }

        public static void Init(Context activity)
        {
            // Registered is read as a static property, public or not, and Register(Type, Type) is
            // looked up on its runtime type. Both are cached in the static fields RegisterRenderer
            // uses, so RegisterRenderer depends on Init having run first.
            registered = registrarType.GetProperty("Registered", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public).GetValue(null);
            registerMethodInfo = registered.GetType().GetMethod("Register", BindingFlags.Instance | BindingFlags.Public, null, new Type[] {
                typeof(Type),
                typeof(Type)
            }, null);

            RegisterRenderer(typeof(CustomNavigationPage), typeof(CustomNavigationRenderer));
        }

        private static object registered;
        private static MethodInfo registerMethodInfo;

        private static void RegisterRenderer(Type target, Type handler)
        {
            // Array covariance lets the Type[] serve as the object[] argument list, passing target
            // and handler as Register's two parameters.
            registerMethodInfo.Invoke(registered, new Type[]
            {
                target,
                handler
            });
        }

        AndroidX.AppCompat.Widget.Toolbar toolbar;

        public override void OnViewAdded(Android.Views.View child)
        {
            base.OnViewAdded(child);
            // The exact type comparison matches only a plain AppCompat Toolbar, not subclasses,
            // and only that child gets the title handler.
            if (child.GetType() == typeof(AndroidX.AppCompat.Widget.Toolbar))
            {
                toolbar = (AndroidX.AppCompat.Widget.Toolbar)child;
                toolbar.ChildViewAdded += Toolbar_ChildViewAdded;
            }
        }

        private void Toolbar_ChildViewAdded(object sender, Android.Views.ViewGroup.ChildViewAddedEventArgs e)
        {

            // When the navigation page has no ToolbarTypefaceFileName nothing changes, and the
            // handler stays subscribed for later children.
            if (!string.IsNullOrEmpty((Element as AnimationNavigationPageExtended).ToolbarTypefaceFileName))
            {

                // The first child that is exactly a TextView or an AppCompatTextView is treated as
                // the title. The typeface is applied only if AndroidHelper.CheckFont accepts the
                // file name, and the handler unsubscribes either way, so later text views keep
                // their font.
                if (e.Child.GetType() == typeof(Android.Widget.TextView))
                {
                    var textView = (Android.Widget.TextView)e.Child;

                    if (AndroidHelper.CheckFont((Element as AnimationNavigationPageExtended).ToolbarTypefaceFileName))
                    {
                        var typeface = Android.Graphics.Typeface.CreateFromAsset(MainActivity.Instance.Assets, (Element as AnimationNavigationPageExtended).ToolbarTypefaceFileName);
                        textView.Typeface = typeface;
                    }

                    toolbar.ChildViewAdded -= Toolbar_ChildViewAdded;
                }
                else if (e.Child.GetType() == typeof(AndroidX.AppCompat.Widget.AppCompatTextView))
                {
                    var textView = (AndroidX.AppCompat.Widget.AppCompatTextView)e.Child;

                    if (AndroidHelper.CheckFont((Element as AnimationNavigationPageExtended).ToolbarTypefaceFileName))
                    {
                        var typeface = Android.Graphics.Typeface.CreateFromAsset(MainActivity.Instance.Assets, (Element as AnimationNavigationPageExtended).ToolbarTypefaceFileName);
                        textView.Typeface = typeface;
                    }

                    toolbar.ChildViewAdded -= Toolbar_ChildViewAdded;
                }
            }
        }

        /// <summary>
        /// Pages that do not implement IAnimationPage, including a null lastPage, use Rotate180.
        /// </summary>
        private Common.Enums.PageAnimationType CurrentAnimationPage()
        {
            if (lastPage is IAnimationPage)
            {
                return (lastPage as IAnimationPage).PageAnimationType;
            }
            else
            {
                return Common.Enums.PageAnimationType.Rotate180;
            }
        }

        /// <summary>
        /// FadeInOut and Document use the two fade pairs, with Document swapping the pairs that
        /// FadeInOut uses for push and pop; Rotate180 and every other type use the same right-in,
        /// left-out rotate pair in both directions.
        /// </summary>
        protected override void SetupPageTransition(FragmentTransaction transaction, bool isPush)
        {
            if (CurrentAnimationPage() == Common.Enums.PageAnimationType.FadeInOut)
            {
                if (isPush)
                {
                    transaction.SetCustomAnimations(Resource.Animation.fadein, Resource.Animation.fadeout);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fadeout2, Resource.Animation.fadein2);
                }
            }
            else if (CurrentAnimationPage() == Common.Enums.PageAnimationType.Document)
            {
                if (isPush)
                {
                    transaction.SetCustomAnimations(Resource.Animation.fadeout2, Resource.Animation.fadein2);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fadein, Resource.Animation.fadeout);
                }
            }
            else if (CurrentAnimationPage() == Common.Enums.PageAnimationType.Rotate180)
            {
                if (isPush)
                {
                    transaction.SetCustomAnimations(Resource.Animation.trans_right_in_rotate, Resource.Animation.trans_left_out_rotate);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.trans_right_in_rotate, Resource.Animation.trans_left_out_rotate);
                }
            }
            else
            {
                if (isPush)
                {
                    transaction.SetCustomAnimations(Resource.Animation.trans_right_in_rotate, Resource.Animation.trans_left_out_rotate);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.trans_right_in_rotate, Resource.Animation.trans_left_out_rotate);
                }
            }
        }
    }
}
