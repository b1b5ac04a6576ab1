/*
 * Exposes one command that opens the card editing page as an animated modal; each get of the
 * property builds a new Command.
 */
using MobileApp.Views;
using System;
using Xamarin.Forms;

namespace MobileApp.ViewModels
{
    public class PayPageViewModel : ViewModelBase
    {
        public Command NavigateToAddCardCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushModalAsync(new CreditCardEditPage(), true);

                });
            }
        }
    }
}
