/*
 * Page class adding no members beyond an empty constructor to BaseContentPage, closed over
 * BaseViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
	public class ChangePasswordPageXaml : BaseContentPage<BaseViewModel>
	{

		public ChangePasswordPageXaml()
		{
		}
	}
}
