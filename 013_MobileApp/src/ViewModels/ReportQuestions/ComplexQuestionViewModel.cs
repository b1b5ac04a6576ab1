/*
 * Holds the answer groups that make up one complex question; the list starts empty rather than
 * null.
 */
using System.Collections.Generic;

namespace MobileApp.ViewModels.ReportQuestions
{
    public class ComplexQuestionViewModel
    {
        public List<ComplexQuestionAnswersGroupViewModel> Answers { get; set; } = new List<ComplexQuestionAnswersGroupViewModel>();
    }
}
