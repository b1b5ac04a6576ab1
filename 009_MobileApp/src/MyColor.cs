/*
 * Holds the app's theme, font and page-background colors. The constructor sets default values, and
 * each one can be replaced through its property afterwards.
 */
using Xamarin.Forms;

namespace MobileApp
{
    public class MyColor
    {
        Color colorTheme;
        Color colorFont;
        Color _colorBackPage;
        public Color ColorTheme
        {
            get { return colorTheme; }
            set { colorTheme = value; }
        }
        public Color ColorFont
        {
            get { return colorFont; }
            set { colorFont = value; }
        }
        public Color ColorBackPage
        {
            get { return _colorBackPage; }
            set { _colorBackPage = value; }
        }

        public MyColor()
        {
            colorTheme = Color.FromHex("#045772");
            // The font color is assigned through its property, which writes the same field that
            // the getter reads.
            ColorFont = Color.White;
            _colorBackPage = Color.FromHex("#f7f7f7");
        }

    }
}
