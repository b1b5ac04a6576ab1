/*
 * Wraps one question and exposes its description and article ID read-only, reading the wrapped
 * model on each access. A null question makes those getters throw.
 */
namespace MobileApp.Shared.ViewModels
{
    public class HelpAndAdviceQuestionViewModel
    {
        CYVETO.Api.PublicInterface.Models.HelpAndAdviceQuestion _helpAndAdviceQuestion;

        public HelpAndAdviceQuestionViewModel(CYVETO.Api.PublicInterface.Models.HelpAndAdviceQuestion helpAndAdviceQuestion)
        {
            _helpAndAdviceQuestion = helpAndAdviceQuestion;
        }

        public string QuestionDescription { get => _helpAndAdviceQuestion.QuestionDescription; }

        public string EGainArticleID { get => _helpAndAdviceQuestion.EGainArticleID; }

        public CYVETO.Api.PublicInterface.Models.HelpAndAdviceQuestion HelpAndAdviceQuestion => _helpAndAdviceQuestion;
    }
}
