/*
 * Page typed on BaseViewModel; its constructor adds nothing beyond what the base constructor does.
 */
using Xamarin.Forms;

namespace MobileApp
{
    public class LoginPageXaml : BaseContentPage<BaseViewModel>
    {
        public LoginPageXaml()
        {
        }
    }
}
