using MobileApp.Contracts.Models;
using MobileApp.Models.Internal;

namespace MobileApp.ViewModels.ReportQuestions
{
    /// <summary>
    /// One row of the report listing: header, part title, section, question or section link.
    /// </summary>
    public interface IReportViewModel
    {
    }

    public delegate void QuestionAnswerEditdEventHandler(object sender);

    public delegate void AddMultilineAnswerEventHandler(object sender);

    public delegate void EditMultilineAnswerEventHandler(ReportQuestionViewModel sender, NestedAnswersWrapperModel answers);

    public delegate void ExternalReportLinkTappedEventHandler(object sender, IStringFieldModel link);
}

namespace MobileApp.ViewModels
{
    public delegate void CellResizingEventHandler(object sender);
}
