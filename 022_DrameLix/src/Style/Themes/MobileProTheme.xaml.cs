/*
 * Code-behind for a compiled XAML resource dictionary; constructing it loads the resources
 * declared in its markup.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace DrameLix.Style.Themes {
    
    
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class MobileProTheme : global::Microsoft.Maui.Controls.ResourceDictionary {
        
        public MobileProTheme() {
            // Generated from the XAML; skipping it leaves the dictionary empty.
            this.InitializeComponent();
        }
    }
}
