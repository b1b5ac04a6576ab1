/*
 * Requires a page to expose a data content element and an absolute layout, and to return a
 * correction string.
 */
using MobileApp.Common.ApiContainer;
using Xamarin.Forms;
namespace MobileApp.Specific.Ui.Privedex
{
	public interface IPagePrivedex
	{
		DataContentPageElement ContentPageElement { get; set; }
		AbsoluteLayout Layout { get; set; }
		string NeedCorrectionBeforeChange();
	}
}
