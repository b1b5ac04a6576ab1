using Xamarin.Forms.Xaml;

namespace MobileApp.Resources {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResourceDictionary : Xamarin.Forms.ResourceDictionary { }
}
