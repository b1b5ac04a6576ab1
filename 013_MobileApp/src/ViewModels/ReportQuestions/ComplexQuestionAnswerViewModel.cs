/*
 * Wraps one answer inside a complex question and keeps every kind of answer as text in the
 * answer's Comments, including a picked option. Selecting an option copies its label, id and group
 * into the answer. The selected index is found again by matching labels, not ids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MobileApp.Contracts.Enums;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Models.ReportStructure;
using MobileApp.ViewModels.Base;
using MobileApp.ViewModels.ReportQuestions.Interface;

namespace MobileApp.ViewModels.ReportQuestions
{
    public class ComplexQuestionAnswerViewModel : AppViewModelBase, IReportAnswerViewModel
    {
        public ComplexQuestionAnswerViewModel(IReportAnswerModel answer)
        {
            Answer = answer;
        }

        public IReportAnswerModel Answer { get; set; }

        public string TextAnswer
        {
            get => Answer.Comments;
            set => Answer.Comments = value;
        }

        public int GetSelectedOptionIndex(List<IElementOptionModel> fromOptions)
        {
            if (Answer != null && Answer.OptionId != -1)
            {
                // Matches on label rather than option id, so duplicate labels resolve to the first
                // one; e.g. Comments "Yes" with options [No, Yes] gives 1.
                var idx = fromOptions.FindIndex(o => o.Label == Answer.Comments);
                if (idx >= 0)
                {
                    return idx;
                }
            }

            return -1;
        }

        public bool HaveAnswer(ReportQuestionType forQuestionType)
        {
            switch (forQuestionType)
            {
                case ReportQuestionType.TextBox:
                case ReportQuestionType.RichEditTextBox:
                case ReportQuestionType.Dropdown:
                case ReportQuestionType.SectionLink:
                case ReportQuestionType.Multiselect:
                    // Dropdown and Multiselect count as answered exactly like text fields, because
                    // the chosen label is stored in Comments; any other question type returns
                    // false.
                    return !string.IsNullOrWhiteSpace(Answer.Comments);
            }

            return false;
        }

        public override Task LoadDataAsync()
        {
            return Task.CompletedTask;
        }

        public void SetSelectedOption(IElementOptionModel option)
        {
            Answer.Comments = option.Label;
            Answer.OptionId = option.OptionId;
            Answer.OptionGroupName = option.GroupName;

            // TextAnswer reads Comments, which was just overwritten with the label, so bound text
            // refreshes.
            RaisePropertyChanged(() => TextAnswer);
        }
    }
}
