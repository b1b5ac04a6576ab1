/*
 * Carries a report's name and description for display; it has nothing to load, so LoadDataAsync
 * completes at once.
 */
using System.Threading.Tasks;
using MobileApp.ViewModels.Base;

namespace MobileApp.ViewModels.ReportQuestions
{
    public class ReportHeaderViewModel : AppViewModelBase, IReportViewModel
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public override Task LoadDataAsync()
        {
            return Task.CompletedTask;
        }
    }
}
