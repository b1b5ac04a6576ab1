/*
 * A plain view model holding only a settable Title, usable wherever IReportViewModel is expected.
 */
using MobileApp.ViewModels.Base;

namespace MobileApp.ViewModels.ReportQuestions
{
    public class ReportPartViewModel : AppViewModelBase, IReportViewModel
    {
        public string Title { get; set; }
    }
}
