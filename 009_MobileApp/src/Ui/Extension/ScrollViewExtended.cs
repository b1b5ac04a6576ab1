/*
 * Subclasses ScrollView with an empty constructor, so it behaves exactly like a plain ScrollView.
 */
using Xamarin.Forms;

namespace MobileApp.Ui.Extension
{
    public class ScrollViewExtended : ScrollView
    {
        public ScrollViewExtended()
        {

        }



    }
}
