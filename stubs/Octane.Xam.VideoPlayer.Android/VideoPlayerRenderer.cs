// Stand-in for Octane.Xam.VideoPlayer.Android: the renderer hosts a video view and plays it (nothing is decoded).
using Xamarin.Forms.Platform.Android;

namespace Octane.Xam.VideoPlayer.Android.Renderers
{
    public class VideoPlayerRenderer : ViewRenderer<Xamarin.Forms.View, global::Android.Widget.VideoView>
    {
        public VideoPlayerRenderer() : base(Xamarin.Forms.Forms.Context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null) SetNativeControl(new global::Android.Widget.VideoView(Context));
        }

        public virtual void Play() => Control?.Start();

        public virtual void Pause() => Control?.Pause();
    }
}
