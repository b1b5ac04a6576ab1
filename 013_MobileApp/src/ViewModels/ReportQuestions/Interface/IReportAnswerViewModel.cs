using System.Collections.Generic;
using MobileApp.Contracts.Enums;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Models.ReportStructure;

namespace MobileApp.ViewModels.ReportQuestions.Interface
{
    /// <summary>
    /// The answer side of a report question, in the main report or in the modal form.
    /// </summary>
    public interface IReportAnswerViewModel
    {
        IReportAnswerModel Answer { get; set; }
        string TextAnswer { get; set; }
        int GetSelectedOptionIndex(List<IElementOptionModel> fromOptions);
        bool HaveAnswer(ReportQuestionType forQuestionType);
        void SetSelectedOption(IElementOptionModel option);
    }
}
