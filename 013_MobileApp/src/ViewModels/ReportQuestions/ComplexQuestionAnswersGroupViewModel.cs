/*
 * Holds one group of answers in a complex question, with flags for whether it is the last group
 * and whether it can be edited, plus the command that edits it.
 */
using System.Collections.Generic;
using MobileApp.Models.Internal;
using Xamarin.Forms;

namespace MobileApp.ViewModels.ReportQuestions
{
    public class ComplexQuestionAnswersGroupViewModel
    {
        public string UniqueId { get; set; }

        public bool IsLast { get; set; }

        public bool IsEditable { get; set; }

        public Command EditCommand { get; set; }

        public List<ComplexQuestionAnswerModel> Answers { get; set; } = new List<ComplexQuestionAnswerModel>();

    }
}
