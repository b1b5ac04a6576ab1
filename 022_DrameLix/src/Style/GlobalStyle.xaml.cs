/*
 * Builds a MAUI resource dictionary whose entries come from its paired XAML markup.
 */
namespace DrameLix.Style {
    public partial class GlobalStyle : global::Microsoft.Maui.Controls.ResourceDictionary {

        public GlobalStyle() {
            InitializeComponent();
        }
    }
}
