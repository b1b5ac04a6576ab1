/*
 * Builds the quiz screen in code. The constructor registers the quiz with the shared QuizManager
 * instance and creates a scrolling stack. BuildList then fills that stack with the intro text, one
 * button per question and, once QuizManager reports the quiz finished, a button to the form. Each
 * question button pushes a page made by Question, whose answer buttons record the choice in
 * QuizManager, show the feedback alert and may pop back. Coming back to the list runs
 * PageActivatedAfterChildPop, which rebuilds the list so the question labels and the form button
 * reflect the answers just recorded.
 */
using MobileApp.Common.ApiContainer;

namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// A quiz of the content (QuizManager keeps its answers): its introduction (Childs[0]), its questions
    /// (Childs[1]) to pick from the list, each opening its text and answers; an answer is told right or wrong
    /// with the quiz's and the question's feedback, and once every question is answered the participation
    /// form (Childs[4]) is offered. As the Xamarin.Forms generation's QuizPage and QuizQuestionPage, the
    /// questions picked from the list.
    /// </summary>
    public class QuizPage : ContentPageExtended
    {
        private readonly DataContentPageElement quiz;
        private readonly INavigation navigation;
        private readonly VerticalStackLayout stack;

        public QuizPage(INavigation navigation, DataContentPageElement quiz) : base(navigation, quiz)
        {
            // A null quiz is rejected here, before SetQuiz and the title use it.
            this.quiz = quiz ?? throw new ArgumentNullException(nameof(quiz));
            this.navigation = navigation;
            // SetQuiz must run before BuildList, because BuildList reads the questions from
            // QuizManager's ParentQuestionsElement, not from this quiz's children.
            QuizManager.Instance().SetQuiz(quiz);
            Title = UiHelper.FormatBarTitle(quiz.Title, quiz.DesignStylePageSafe());
            stack = new VerticalStackLayout { Spacing = 5, Padding = quiz.DesignStylePageSafe().PaddingPlatform };
            Content = new ScrollView { Content = stack };
            BuildList();
        }

        public override void PageActivatedAfterChildPop(INavigation navigation)
        {
            base.PageActivatedAfterChildPop(navigation);
            // Rebuilding after a question page is popped picks up the answers recorded there;
            // without it the list keeps its old labels and never shows the form button.
            BuildList();
        }

        private void BuildList()
        {
            var style = quiz.DesignStylePageSafe();
            // Clearing first makes each rebuild replace the controls instead of appending a second
            // copy.
            stack.Children.Clear();
            // Plain strips the tags from the content of Childs[0]; a missing intro element gives
            // an empty label.
            stack.Children.Add(new LabelDefault(style) { Text = Plain(quiz.Childs?.ElementAtOrDefault(0)?.Content) });
            foreach (var question in QuizManager.Instance().ParentQuestionsElement?.Childs ?? Array.Empty<DataContentPageElement>())
            {
                var item = question;
                var answers = Answers(item);
                // A question reads Correct when any of its answers is in QuizManager's correct
                // set, else Wrong when any is in the wrong set, else it has no state. For example,
                // after a wrong answer and then a right one it reads Correct.
                string state = answers.Any(a => QuizManager.Instance().IsCorrectAnswersFounded(a.Id)) ? GlobalResources.Correct
                    : answers.Any(a => QuizManager.Instance().IsWrongAnswersFounded(a.Id)) ? GlobalResources.Wrong : string.Empty;
                var button = new ButtonDefault(style) { Text = string.IsNullOrEmpty(state) ? item.Title : $"{item.Title} ({state})" };
                // The handler captures item, so each button opens the page of its own question.
                button.Clicked += async (sender, e) => await navigation.PushAsync(Question(item));
                stack.Children.Add(button);
            }

            var draw = quiz.Childs?.ElementAtOrDefault(4);
            var form = draw?.Childs?.FirstOrDefault(c => c.ElementType == ElementType.Form);
            // The participation button appears only when the quiz is finished and Childs[4] holds
            // a Form child; a missing element at either level leaves it out.
            if (QuizManager.Instance().IsQuizFinished() && form != null)
            {
                var participate = new ButtonDefault(style) { Text = draw.Subtitle ?? GlobalResources.ContestParticipation };
                participate.Clicked += async (sender, e) => await navigation.PushAsync(new FormPage(navigation, form));
                stack.Children.Add(participate);
            }
        }

        private ContentPageExtended Question(DataContentPageElement question)
        {
            var style = question.DesignStylePageSafe();
            var page = new EmptyContentPageExtended(navigation, question) { Title = UiHelper.FormatBarTitle(question.Title, style) };
            var layout = new VerticalStackLayout { Spacing = 5, Padding = style.PaddingPlatform };
            layout.Children.Add(new LabelDefault(style) { Text = Plain(question.Childs?.ElementAtOrDefault(0)?.Content) });
            foreach (var answer in Answers(question))
            {
                var choice = answer;
                var button = new ButtonDefault(style) { Text = choice.Title };
                button.Clicked += async (sender, e) =>
                {
                    // An answer is right only when its Id equals the question's
                    // CorrectAnswerElement.
                    bool right = choice.Id == question.CorrectAnswerElement;
                    if (right)
                    {
                        QuizManager.Instance().AddToCorrectAnswers(choice.Id);
                    }
                    else
                    {
                        QuizManager.Instance().AddToWrongAnswers(choice.Id);
                    }

                    // Index 2 of the quiz's and the question's children holds the right-answer
                    // feedback and index 3 the wrong-answer feedback. The two texts are joined by
                    // a newline and trimmed, so a missing one leaves no blank line at either end.
                    int feedback = right ? 2 : 3;
                    string text = Plain(quiz.Childs?.ElementAtOrDefault(feedback)?.Content) + "\n" + Plain(question.Childs?.ElementAtOrDefault(feedback)?.Content);
                    // The alert is awaited before any pop, so the question page stays until the
                    // user dismisses it.
                    await NavigationState.NavigationPage.DisplayAlert(right ? GlobalResources.Correct : GlobalResources.Wrong, text.Trim(), GlobalResources.Ok);
                    // A right answer always closes the question page. A wrong one closes it only
                    // when the quiz does not allow changing the answer; otherwise the user may
                    // pick again.
                    if (right || !quiz.ChangeAnswerAllowed)
                    {
                        await navigation.PopAsync();
                    }
                };
                layout.Children.Add(button);
            }

            page.Content = new ScrollView { Content = layout };
            return page;
        }

        // The text of the content's HTML.
        private static string Plain(string html) => System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(html ?? string.Empty, "<[^>]+>", string.Empty)).Trim();

        /// <summary>
        /// Answers are the children of the question's Childs[1]. A missing question, child or list
        /// gives an empty array, so the loops and Any calls never see null.
        /// </summary>
        private static DataContentPageElement[] Answers(DataContentPageElement question) =>
            question?.Childs?.ElementAtOrDefault(1)?.Childs ?? Array.Empty<DataContentPageElement>();
    }
}
