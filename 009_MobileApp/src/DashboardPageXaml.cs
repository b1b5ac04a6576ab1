/*
 * Defines an empty page class built on the shared base page with a plain view model.
 */
using Xamarin.Forms;
using MobileApp.Resx;
using Syncfusion.SfChart.XForms;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;

namespace MobileApp
{
	public class DashboardPageXaml : BaseContentPage<BaseViewModel>
	{
		public DashboardPageXaml()
		{
		}
	}
}
