/*
 * Declares a page type adding nothing beyond its generic base page.
 */
using Xamarin.Forms;

namespace MobileApp
{
	public class MyAccountPageXaml : BaseContentPage<BaseViewModel>
	{
		/// <summary>
		/// Setup comes only from the implicitly called base constructor.
		/// </summary>
		public MyAccountPageXaml()
		{
		}
	}
}
