using Xamarin.Forms;

namespace MobileApp.Ui.Controls
{
    /// <summary>
    /// Frame with a border of StrokeWidth in BorderColor (drawn by the platform renderers).
    /// </summary>
    public class FrameExtended : Frame
    {
        public static readonly BindableProperty StrokeWidthProperty =
            BindableProperty.Create(nameof(StrokeWidth), typeof(double), typeof(FrameExtended), 0d);

        public double StrokeWidth
        {
            get { return (double)GetValue(StrokeWidthProperty); }
            set { SetValue(StrokeWidthProperty, value); }
        }
    }
}
