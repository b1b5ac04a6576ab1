using MobileApp.Common.ApiContainer;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Resources;
using MobileApp.Ui.Converters;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Platform;
using Xamarin.Forms;

namespace MobileApp.Ui
{
    /// <summary>
    /// Page whose layout is loaded from XAML.
    /// </summary>
    public partial class XamlText : ContentPage
    {
        /// <summary>
        /// The layout comes entirely from the XAML file.
        /// </summary>
        public XamlText()
        {
            InitializeComponent();
        }
    }
}
