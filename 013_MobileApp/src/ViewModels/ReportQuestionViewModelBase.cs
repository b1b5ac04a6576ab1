/*
 * Exposes a report question model to the view as bindable text, scale labels and option lists.
 * Every property reads through Question without a null check, so Question must be set before the
 * view binds.
 */
using System.Collections.Generic;
using System.Linq;
using MobileApp.Contracts.Models;
using MobileApp.ViewModels.Base;

namespace MobileApp.ViewModels
{
    public class ReportQuestionViewModelBase : AppViewModelBase
    {
        protected IReportQuestionModel _question;
        public IReportQuestionModel Question
        {
            get { return _question; }
            set
            {
                // Only Question's own change is raised; the derived properties are not
                // re-announced when it is replaced.
                Set(() => Question, ref _question, value);
            }
        }

        public List<IElementOptionModel> MultichoiceOptions => Question.Options;
        /// <summary>
        /// Builds a new list of label-only segment options on each read.
        /// </summary>
        public List<NV.Xamarin.Forms.Controls.SegmentedButtonOption> MultichoiceSegmentedOptions => Question.Options.Select(o => new NV.Xamarin.Forms.Controls.SegmentedButtonOption() { Label = o.Label }).ToList();

        #region ValueText
        public bool ShowHighestValueText => !string.IsNullOrWhiteSpace(Question.HighestValueLabel);
        public string HighestValueText => Question.HighestValueLabel;

        public bool ShowLowestValueText => !string.IsNullOrWhiteSpace(Question.LowestValueLabel);
        public string LowestValueText => Question.LowestValueLabel;

        public bool ShowHighestOrLowestValueText => ShowLowestValueText || ShowHighestValueText;
        #endregion

        public string QuestionText => Question.Question;


    }
}
