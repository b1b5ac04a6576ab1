using Xamarin.Forms;

namespace MobileApp.Shared
{
    /// <summary>
    /// A video played behind a page's content (the splash screen's intro); the platform plays Source, once or
    /// over and over as Loop says.
    /// </summary>
    public class BackgroundVideo : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(BackgroundVideo));

        public static readonly BindableProperty LoopProperty =
            BindableProperty.Create(nameof(Loop), typeof(bool), typeof(BackgroundVideo), true);

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public bool Loop
        {
            get { return (bool)GetValue(LoopProperty); }
            set { SetValue(LoopProperty, value); }
        }
    }
}
