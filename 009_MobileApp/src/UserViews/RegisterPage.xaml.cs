/*
 * Code-behind for a XAML page; constructing it loads the controls its markup declares.
 */
namespace MobileApp.UserViews
{
  [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
  public partial class RegisterPage
  {
    public RegisterPage() => InitializeComponent();
  }
}
