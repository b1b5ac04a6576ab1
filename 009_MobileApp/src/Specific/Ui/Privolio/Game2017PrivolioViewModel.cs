/*
 * Holds the bindable state of one quiz question: its text, up to four answer texts, and flags for
 * active and answered. Setters go through SetProperty so bindings are notified, and each setter
 * that feeds a computed flag also raises that flag's change, because a getter-only property cannot
 * notify on its own.
 */
using MvvmHelpers;

namespace MobileApp.Specific.Ui.Privolio
{
    public class Game2017PrivolioViewModel : BaseViewModel
    {
        private bool isAnswered;
        /// <summary>
        /// Assigning this raises no PropertyChanged, so bound views only see the value present when
        /// they read it.
        /// </summary>
        public int QuizzQuestionActiveId { get; set; }
        public bool IsAnswered
        {
            get => isAnswered;
            set => SetProperty(ref isAnswered, value);
        }

        private bool questionActive;
        public bool QuestionActive
        {
            get => questionActive;
            set
            {
                SetProperty(ref questionActive, value);
                // This is raised on every assignment, even when SetProperty found no change, so
                // QuestionInactive is re-read along with QuestionActive.
                OnPropertyChanged(nameof(QuestionInactive));
            }
        }

        public bool QuestionInactive => !questionActive;
        private string questionText = string.Empty;

        public string QuestionText
        {
            get => questionText;
            set => SetProperty(ref questionText, value);
        }

        private string answer1Text = string.Empty;

        public string Answer1Text
        {
            get => answer1Text;
            set
            {
                SetProperty(ref answer1Text, value);
                OnPropertyChanged(nameof(IsAnswer1Possible));
            }
        }

        /// <summary>
        /// False for the default empty string and for null, while a text of only spaces still
        /// counts; answers 2 to 4 follow the same rule.
        /// </summary>
        public bool IsAnswer1Possible => !string.IsNullOrEmpty(Answer1Text);

        private string answer2Text = string.Empty;

        public string Answer2Text
        {
            get => answer2Text;
            set
            {
                SetProperty(ref answer2Text, value);
                OnPropertyChanged(nameof(IsAnswer2Possible));
            }
        }

        public bool IsAnswer2Possible => !string.IsNullOrEmpty(Answer2Text);

        private string answer3Text = string.Empty;

        public string Answer3Text
        {
            get => answer3Text;
            set
            {
                SetProperty(ref answer3Text, value);
                OnPropertyChanged(nameof(IsAnswer3Possible));
            }
        }

        public bool IsAnswer3Possible => !string.IsNullOrEmpty(Answer3Text);

        private string answer4Text = string.Empty;

        public string Answer4Text
        {
            get => answer4Text;
            set
            {
                SetProperty(ref answer4Text, value);
                OnPropertyChanged(nameof(IsAnswer4Possible));
            }
        }

        public bool IsAnswer4Possible => !string.IsNullOrEmpty(Answer4Text);
    }

}
