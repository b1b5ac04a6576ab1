/*
 * Tests the help page's view model and page: a load asked for while one is running keeps the view
 * model busy, and a page that has appeared, disappeared and appeared again shows the no-connection
 * alert once the device goes offline.
 */
using System.Threading.Tasks;
using MobileApp.Shared.CustomControls;
using MobileApp.Shared.ViewModels;
using MobileApp.Shared.Views;
using Xamarin.Forms;
using Xunit;

namespace Cyveto.Tests
{
    /// <summary>
    /// CYV-19: the help page's loads and its connectivity alert.
    /// </summary>
    public class HelpAndAdviceTests
    {
        /// <summary>
        /// Calling Start runs TestApp's static constructor, which starts the server and loads the
        /// app.
        /// </summary>
        public HelpAndAdviceTests() => TestApp.Start();

        [Fact]
        public void A_load_asked_for_while_one_runs_leaves_it_busy()
        {
            var viewModel = new HelpAndAdviceCategoryGroupViewModel(null) { IsBusy = true };

            viewModel.LoadHelpAndAdviceCategoriesCommand.Execute(null);

            Assert.True(viewModel.IsBusy);
        }

        [Fact]
        public void The_page_shown_again_alerts_when_the_connection_drops() => FormsDevice.Device.Run(() =>
        {
            var page = new HelpAndAdvice();
            page.SendAppearing();
            page.SendDisappearing();
            page.SendAppearing();
            try
            {
                FormsDevice.Device.SetOnline(false);

                Assert.Equal("Ooops - no internet connection!", page.FindByName<AlertLabel>("alertLabel").Text);
            }
            finally
            {
                // Restored even when the assertion fails, so later tests don't begin offline.
                FormsDevice.Device.SetOnline(true);
            }
            return Task.CompletedTask;
        });
    }
}
