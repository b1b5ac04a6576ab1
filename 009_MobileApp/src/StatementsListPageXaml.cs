/*
 * Page type on BaseContentPage over BaseViewModel, adding no behaviour.
 */
using Xamarin.Forms;
namespace MobileApp
{
  public  class StatementsListPageXaml: BaseContentPage<BaseViewModel>
    {
        /// <summary>
        /// Empty, so only the base constructor does any setup.
        /// </summary>
        public StatementsListPageXaml()
        {
        }
    }
}
