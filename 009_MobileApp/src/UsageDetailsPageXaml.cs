/*
 * Defines a page type over BaseContentPage with BaseViewModel that adds no content or behaviour of
 * its own.
 */
using Xamarin.Forms;

using MobileApp.Resx;

using ValtaTra.Engage.Models;

using Syncfusion.SfChart.XForms;

namespace MobileApp
{
    public class UsageDetailsPageXaml : BaseContentPage<BaseViewModel>
    {
        public UsageDetailsPageXaml()
        {
        }
    }
}
