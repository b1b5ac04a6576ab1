using Android.Animation;
using Android.Content;
using MobileApp.Ui.Extension;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MobileApp.Droid.Control
{
    /// <summary>
    /// Button extended renderer.
    /// </summary>
    public class ButtonExtendedRenderer : ButtonRenderer
    {
        private Context context;

        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonExtendedRenderer"/> class.
        /// </summary>
        public ButtonExtendedRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        /// <summary>
        /// On element changed.
        /// </summary>
        /// <param name="e">Event.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);

            // Remove border with transparent background.
            // Remove additional space of button (by specifying the Z elevation on the native element).
            if (this.Element != null && (this.Element as ButtonExtended).IsTransparent)
            {
                // Removing the state animator and elevation drops the shadow and press lift, and
                // with them the extra space around the button.
                this.StateListAnimator = null;
                this.Elevation = 0;
            }
        }
    }
}
