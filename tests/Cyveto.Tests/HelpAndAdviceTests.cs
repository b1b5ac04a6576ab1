using MobileApp.Shared.ViewModels;
using Xunit;

namespace Cyveto.Tests
{
    /// <summary>
    /// CYV-19: the help page's loads and its connectivity alert.
    /// </summary>
    public class HelpAndAdviceTests
    {
        public HelpAndAdviceTests() => TestApp.Start();

        [Fact]
        public void A_load_asked_for_while_one_runs_leaves_it_busy()
        {
            var viewModel = new HelpAndAdviceCategoryGroupViewModel(null) { IsBusy = true };

            viewModel.LoadHelpAndAdviceCategoriesCommand.Execute(null);

            Assert.True(viewModel.IsBusy);
        }
    }
}
