/*
 * Defines a page class deriving from BaseContentPage over BaseViewModel, adding no members of its
 * own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    public class InstantInvoicePageXaml : BaseContentPage<BaseViewModel>
    {
        public InstantInvoicePageXaml()
        {
        }
    }
}
