using Xamarin.Forms;

namespace MobileApp.Ui.Controls
{
    /// <summary>
    /// Base of the audio players: the clip (ItemSource) and the bindable play position, length and
    /// progress the player's labels and bar follow.
    /// </summary>
    public class AudioControl : ContentView
    {
        public static readonly BindableProperty ItemSourceProperty =
            BindableProperty.Create(nameof(ItemSource), typeof(string), typeof(AudioControl), null);

        public static readonly BindableProperty CurrentTimeProperty =
            BindableProperty.Create(nameof(CurrentTime), typeof(double), typeof(AudioControl), 0d);

        public static readonly BindableProperty DurationProperty =
            BindableProperty.Create(nameof(Duration), typeof(double), typeof(AudioControl), 0d);

        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create(nameof(Progress), typeof(double), typeof(AudioControl), 0d);

        public string ItemSource
        {
            get { return (string)GetValue(ItemSourceProperty); }
            set { SetValue(ItemSourceProperty, value); }
        }

        /// <summary>
        /// Play position in seconds; setting it also sets Progress to its share of Duration.
        /// </summary>
        public double CurrentTime
        {
            get { return (double)GetValue(CurrentTimeProperty); }
            set
            {
                SetValue(CurrentTimeProperty, value);
                Progress = Duration > 0 ? value / Duration : 0;
            }
        }

        /// <summary>
        /// Length of the clip in seconds, 0 while unknown.
        /// </summary>
        public double Duration
        {
            get { return (double)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        /// <summary>
        /// Part of the clip played, from 0 to 1.
        /// </summary>
        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }
    }
}
