using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MobileApp.Common.ApiContainer;
using MobileApp.Helpers;
using MobileApp.Resources;

namespace MobileApp.Logic
{
    /// <summary>
    /// State of the quiz being played: its element (children: 0 intro, 1 questions, 2 and 3 the
    /// default right and wrong answer messages, 4 map, 5 end, 6 sound), the answers given (kept in
    /// the settings, so a quiz resumes after a restart) and the map positions revealed by answers.
    /// </summary>
    public class QuizManager
    {
        private const char Separator = ';';
        private static readonly QuizManager instance = new QuizManager();

        public static QuizManager Instance()
        {
            return instance;
        }

        public DataContentPageElement QuizElement { get; private set; }

        /// <summary>
        /// The element holding the questions (the quiz's second child).
        /// </summary>
        public DataContentPageElement ParentQuestionsElement => QuizElement?.Childs?.ElementAtOrDefault(1);

        /// <summary>
        /// The questions are opened by the device position rather than from the list.
        /// </summary>
        public bool UsingGPS { get; set; }

        public void SetQuiz(DataContentPageElement quizElement)
        {
            QuizElement = quizElement;
        }

        public void Reset()
        {
            Settings.QuizCorrectAnswers = null;
            Settings.QuizWrongAnswers = null;
            Settings.QuizNextMapPositions = null;
        }

        public void AddToCorrectAnswers(int answerId) => Settings.QuizCorrectAnswers = Add(Settings.QuizCorrectAnswers, answerId);

        public void AddToWrongAnswers(int answerId) => Settings.QuizWrongAnswers = Add(Settings.QuizWrongAnswers, answerId);

        /// <summary>
        /// The map element to show after a finished question; -1 for the quiz's own map.
        /// </summary>
        public void AddToNextMapPostions(int mapElementId) => Settings.QuizNextMapPositions = Add(Settings.QuizNextMapPositions, mapElementId);

        public bool IsCorrectAnswersFounded(int answerId) => Ids(Settings.QuizCorrectAnswers).Contains(answerId);

        public bool IsWrongAnswersFounded(int answerId) => Ids(Settings.QuizWrongAnswers).Contains(answerId);

        public bool HasQuizAlreadyAnswers() => Ids(Settings.QuizCorrectAnswers).Any() || Ids(Settings.QuizWrongAnswers).Any();

        /// <summary>
        /// The map revealed by the last finished question, -1 when none.
        /// </summary>
        public int GetNextMapPositionId()
        {
            var positions = Ids(Settings.QuizNextMapPositions);
            return positions.Count > 0 ? positions[positions.Count - 1] : -1;
        }

        /// <summary>
        /// Finished when every question is: answered right, or answered at all when answers may not be changed.
        /// </summary>
        public bool IsQuizFinished()
        {
            var questions = ParentQuestionsElement?.Childs;
            if (questions == null || questions.Length == 0)
            {
                return false;
            }

            return questions.All(IsQuestionFinished);
        }

        /// <summary>
        /// One line per question: its title and whether it was answered right, wrong or not yet.
        /// </summary>
        public string GetQuizSummary()
        {
            var summary = new StringBuilder();
            foreach (var question in ParentQuestionsElement?.Childs ?? new DataContentPageElement[0])
            {
                var answers = Answers(question);
                string state = answers.Any(a => IsCorrectAnswersFounded(a.Id)) ? GlobalResources.Correct
                    : answers.Any(a => IsWrongAnswersFounded(a.Id)) ? GlobalResources.Wrong : "-";
                summary.AppendLine(question.Title + ": " + state);
            }

            return summary.ToString().TrimEnd();
        }

        private bool IsQuestionFinished(DataContentPageElement question)
        {
            var answers = Answers(question);
            return answers.Any(a => IsCorrectAnswersFounded(a.Id))
                || (QuizElement?.ChangeAnswerAllowed == false && answers.Any(a => IsWrongAnswersFounded(a.Id)));
        }

        private static DataContentPageElement[] Answers(DataContentPageElement question)
        {
            return question?.Childs?.ElementAtOrDefault(1)?.Childs ?? new DataContentPageElement[0];
        }

        private static List<int> Ids(string stored)
        {
            return string.IsNullOrEmpty(stored) ? new List<int>() : stored.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
        }

        private static string Add(string stored, int id)
        {
            return string.IsNullOrEmpty(stored) ? id.ToString() : stored + Separator + id;
        }
    }
}
