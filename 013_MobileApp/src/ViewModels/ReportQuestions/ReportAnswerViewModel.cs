/*
 * Wraps one answer to a report question and remembers its comments and option id as they were at
 * construction. Those original values let HaveAnswer still report an answer after the user clears
 * one that existed before. GetSelectedOptionIndex and SetSelectedOption work by option id.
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
    public class ReportAnswerViewModel : AppViewModelBase, IReportAnswerViewModel
    {
        #region Fields

        /// <summary>
        /// Snapshots taken once in the constructor and never updated afterwards.
        /// </summary>
        private string _originalText;
        private int _originalOption;

        #endregion

        public ReportAnswerViewModel(IReportAnswerModel answer)
        {
            Answer = answer;
            _originalText = answer.Comments;
            _originalOption = answer.OptionId;
        }

        public IReportAnswerModel Answer { get; set; }

        /// <summary>
        /// The selected option id; SetSelectedOption raises its change.
        /// </summary>
        public int OptionId => Answer.OptionId;

        public string TextAnswer
        {
            get => Answer.Comments;
            set => Answer.Comments = value;
        }

        public List<List<IReportAnswerModel>> NestedAnswers { get; set; }

        public int GetSelectedOptionIndex(List<IElementOptionModel> fromOptions)
        {
            if (Answer != null && Answer.OptionId != -1)
            {
                // Looks up by option id and returns -1 when OptionId is -1 or when no option
                // carries that id.
                var idx = fromOptions.FindIndex(o => o.OptionId == Answer.OptionId);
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
                case ReportQuestionType.Dropdown:
                    // Positive ids count as chosen; id 0 counts only if the answer started with a
                    // nonzero option, e.g. original 5 then 0 gives true, original 0 then 0 gives
                    // false.
                    return Answer.OptionId > 0 || (Answer.OptionId == 0 && _originalOption != 0);
                case ReportQuestionType.TextBox:
                case ReportQuestionType.RichEditTextBox:
                case ReportQuestionType.SectionLink:
                case ReportQuestionType.PlayerField:
                case ReportQuestionType.OfficialField:
                    // Text counts if either the current or the original comments are non-blank, so
                    // clearing saved text still reports an answer.
                    return !string.IsNullOrWhiteSpace(Answer.Comments) || !string.IsNullOrWhiteSpace(_originalText);
            }

            return false;
        }

        public override Task LoadDataAsync()
        {
            return Task.CompletedTask;
        }

        public void SetSelectedOption(IElementOptionModel option)
        {
            if (Answer.OptionId != option.OptionId)
            {
                Answer.OptionId = option.OptionId;

                RaisePropertyChanged(() => Answer.OptionId);
            }
        }
    }
}
