/*
 * Declares a page over BaseContentPage<BaseViewModel>; its only addition is an empty constructor.
 */
using Xamarin.Forms;
namespace MobileApp
{
    public class PINNumberPageXaml : BaseContentPage<BaseViewModel>
    {
        public PINNumberPageXaml()
        {
        }
    }
}
