/*
 * Base page for ForgotPasswordPage, typed to the shared BaseViewModel.
 */
using Xamarin.Forms;

namespace MobileApp
{
	public class ForgotPasswordPageXaml : BaseContentPage<BaseViewModel>
	{
        public ForgotPasswordPageXaml() : base()
        {
        }
	}
}
