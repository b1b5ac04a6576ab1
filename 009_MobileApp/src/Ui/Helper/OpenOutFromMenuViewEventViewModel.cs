/*
 * A data holder with one settable DataContentPageElement property.
 */
using MobileApp.Common.ApiContainer;

namespace MobileApp.Ui.Helper
{
    public class OpenOutFromMenuViewEventViewModel
    {
        public DataContentPageElement Element { get; set; }
    }
}
