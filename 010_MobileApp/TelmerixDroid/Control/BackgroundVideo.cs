using Xamarin.Forms;

namespace MobileApp.Ui.Controls
{
    /// <summary>
    /// A video played muted behind a page's content; the Android head's BackgroundViewRenderer plays Source
    /// (an URL or a file of the app's assets), once or over and over as AutoLoop says.
    /// </summary>
    public class BackgroundVideo : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(BackgroundVideo));

        public static readonly BindableProperty AutoLoopProperty =
            BindableProperty.Create(nameof(AutoLoop), typeof(bool), typeof(BackgroundVideo), true);

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public bool AutoLoop
        {
            get { return (bool)GetValue(AutoLoopProperty); }
            set { SetValue(AutoLoopProperty, value); }
        }
    }
}
