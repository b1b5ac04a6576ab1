/*
 * Code-behind for a resource dictionary whose entries are declared in XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared;

public partial class ResourcesSharedGalvelio : ResourceDictionary
{
    public ResourcesSharedGalvelio()
    {
        // Without this call, the XAML-declared resources never get added.
        this.InitializeComponent();
    }
}
