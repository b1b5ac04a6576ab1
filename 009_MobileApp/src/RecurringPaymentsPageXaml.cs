
/*
 * Declares a page deriving from BaseContentPage over BaseViewModel, adding only an empty
 * constructor.
 */
namespace MobileApp
{
    public class RecurringPaymentsPageXaml : BaseContentPage<BaseViewModel>
    {
        public RecurringPaymentsPageXaml()
        {
        }
    }
}
