/*
 * A MAUI Application subclass whose constructor only loads its paired XAML markup.
 */
using CommunityToolkit.Maui;
namespace MobileApp.Shared
{
    public partial class ResourcesApp : Microsoft.Maui.Controls.Application
    {
        public ResourcesApp()
        {
            InitializeComponent();
        }
    }
}
