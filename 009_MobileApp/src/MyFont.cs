/*
 * Collects the platform's Label font sizes for the Large, Micro, Medium and Small named sizes,
 * plus a reference to the FontAwesome icon font. The constructor computes everything once, and the
 * properties can overwrite any value later.
 */
using Xamarin.Forms;

namespace MobileApp
{
    public class MyFont
    {
        double _large, _micro, _medium, _small;
        string _fontAwesome;
        public double Medium
        {
            get { return _medium; }
            set { _medium = value; }
        }
        public double Small
        {
            get { return _small; }
            set { _small = value; }
        }
        public double Large
        {
            get { return _large; }
            set { _large = value; }
        }
        public double Micro
        {
            get { return _micro; }
            set { _micro = value; }
        }

        public string FontAwesome
        {
            get
            {
                return _fontAwesome;
            }

            set
            {
                _fontAwesome = value;
            }
        }

        public MyFont()
        {
            // GetNamedSize returns a size that depends on the current platform and device, so
            // these values differ between Android, iOS and UWP.
            Large = Device.GetNamedSize(NamedSize.Large, typeof(Label));
            Micro = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            Medium = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            Small = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            // UWP looks for the font file under Assets/Fonts, while Android and iOS use the bare
            // file name. The part after # names the font family inside the file. On any other
            // platform no case matches, and FontAwesome stays null.
            switch (Device.RuntimePlatform)
            {
                case Device.UWP:
                    _fontAwesome = "Assets/Fonts/fontawesome-webfont.ttf#FontAwesome";
                    break;
                case Device.Android:
                    _fontAwesome = "fontawesome-webfont.ttf#FontAwesome";
                    break;
                case Device.iOS:
                    _fontAwesome = "fontawesome-webfont.ttf#FontAwesome";
                    break;
            }
        }

    }
}
