/*
 * Mutable data holder carrying an int GoToTab, a previous View and an untyped payload.
 */
using Xamarin.Forms;

namespace MobileApp.Ui.Helper
{

    public class GoToTabEventViewModel
    {
        public int GoToTab { get; set; }
        public View PreviousView { get; set; }
        public object Data { get; set; }
    }
}
