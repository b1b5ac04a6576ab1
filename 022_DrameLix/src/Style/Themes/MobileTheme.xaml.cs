/*
 * Code-behind for a second compiled XAML resource dictionary, filled from its markup when
 * constructed.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace DrameLix.Style.Themes {
    
    
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class MobileTheme : global::Microsoft.Maui.Controls.ResourceDictionary {
        
        public MobileTheme() {
            // Loads the resources declared in the paired XAML into this dictionary.
            this.InitializeComponent();
        }
    }
}
