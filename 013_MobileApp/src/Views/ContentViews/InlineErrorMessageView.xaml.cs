/*
 * Code-behind for a Xamarin.Forms content view whose layout is declared in XAML and compiled at
 * build time.
 */
namespace MobileApp.Views.ContentViews {
    using System.Diagnostics.CodeAnalysis;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class InlineErrorMessageView : global::Xamarin.Forms.ContentView {
        public InlineErrorMessageView() {
            // Builds the child elements declared in the XAML, so the view stays empty without this
            // call.
            this.InitializeComponent();
        }
    }
}
