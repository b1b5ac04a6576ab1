/*
 * A label with a tick mark that can be shown or hidden: Text and ShowTick pass straight through to
 * the Label and Tick views defined in the XAML, holding no state of their own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class LabelWithTick : ContentView
    {

        public LabelWithTick()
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

        public bool ShowTick
        {
            get
            {
                return Tick.IsVisible;
            }
            set
            {
                Tick.IsVisible = value;
            }
        }

        /// <summary>
        /// Parses the hex string from settings on every read, so a changed setting shows on the
        /// next read.
        /// </summary>
        public Xamarin.Forms.Color PrimaryTextColour
        {
            get
            {
                return Xamarin.Forms.Color.FromHex(Settings.Colours.PrimaryText);
            }
        }

        

    }
}
