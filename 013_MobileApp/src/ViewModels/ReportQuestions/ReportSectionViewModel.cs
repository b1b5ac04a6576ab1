using MobileApp.Contracts.Models;
using MobileApp.ViewModels.Base;

namespace MobileApp.ViewModels.ReportQuestions
{
    /// <summary>
    /// Section header view model, labelled with the section number that was passed in.
    /// </summary>
    public class ReportSectionViewModel : AppViewModelBase, IReportViewModel
    {
        private readonly IReportSectionModel _model;
        private readonly int _index;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportSectionViewModel" /> class.
        /// </summary>
        public ReportSectionViewModel(IReportSectionModel sectionModel, int sectionNumber)
        {
            _model = sectionModel;
            _index = sectionNumber;
        }

        /// <summary>
        /// Gets the section name
        /// </summary>
        public string SectionName => $"SECTION {_index}: {_model.SectionName}".ToUpper();
    }
}
