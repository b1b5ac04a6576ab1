/*
 * A heading view whose Text property reads and writes the Text of the Label defined in its XAML,
 * holding no value of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class SectionHeading : ContentView
    {

        public SectionHeading()
        {
            InitializeComponent();
        }

        public string Text
        {
            get
            {
                return Label.Text;
            }
            set
            {
                Label.Text = value;
            }
        }


    }
}
