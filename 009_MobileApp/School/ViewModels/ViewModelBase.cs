using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp.ViewModels
{
    /// <summary>
    /// Base of the payment view models, which are shown as modal pages: property change plus the
    /// command that closes the modal page.
    /// </summary>
    public class ViewModelBase : BaseViewModel
    {
        public Command CloseModalCommand
        {
            get
            {
                return new Command(async () => await CloseModal());
            }
        }

        static async Task CloseModal()
        {
            var navigation = Application.Current.MainPage.Navigation;
            if (navigation.ModalStack.Count > 0)
                await navigation.PopModalAsync(true);
        }
    }
}
