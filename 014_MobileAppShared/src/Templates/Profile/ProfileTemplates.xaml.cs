/*
 * Code-behind for a XAML resource dictionary that is compiled ahead of time and loaded when
 * constructed.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Models.Profile;

namespace MobileApp.Shared.Templates.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileTemplates : ResourceDictionary
    {
        public ProfileTemplates()
        {
            // Loads the resources declared in the XAML markup into this dictionary.
            InitializeComponent();
        }
    }
}
