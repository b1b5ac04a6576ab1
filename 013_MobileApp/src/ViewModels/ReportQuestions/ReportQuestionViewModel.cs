using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Contracts.Enums;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Models.ReportStructure;
using MobileApp.Helpers;
using MobileApp.Interfaces;
using MobileApp.Models;
using MobileApp.Models.Internal;
using MobileApp.ViewModels.Base;
using MobileApp.ViewModels.ReportQuestions.Interface;
using NV.Xamarin.Forms.Controls;
using Xamarin.Forms;

namespace MobileApp.ViewModels.ReportQuestions
{
    /// <summary>
    /// View model for one report question. It holds the answer and the links to the questions that
    /// control its options and visibility, and it handles pitch rating, the picker and the external
    /// link.
    /// </summary>
    public class ReportQuestionViewModel : AppViewModelBase, IReportViewModel
    {
        public readonly IReportStructureModel StructureModel;

        private IPitchRatingLoader _pitchRatingLoader;

        // private State
        private IReportQuestionModel _question;
        private IReportAnswerViewModel _answer;
        private List<NestedAnswersWrapperModel> _nestedAnswers = new List<NestedAnswersWrapperModel>();
        private string _pitchRatingLoadError;
        private bool _showPitchRatingLoadError;
        private bool _isLoadingPitchRating;
        private bool _highlightInputRequired;

        // commands
        private Command _addMultiLineAnswerCmd;
        private Command _linkTappedCmd;
        private Command _viewListViewPickerCmd;
        private Command _loadPitchRatingCmd;
        private Command _clearSegmentedInputTapped;

        #region Events

        public event QuestionAnswerEditdEventHandler QuestionAnswerEditedEvent;
        public event AddMultilineAnswerEventHandler AddMultilineAnswerEvent;
        public event EditMultilineAnswerEventHandler EditMultilineAnswerEvent;

        #endregion

        public ReportQuestionViewModel OptionsControllingViewModel { get; set; }
        public ReportQuestionViewModel OptionsControlledViewModel { get; set; }
        public ReportQuestionViewModel VisibilityControlViewModel { get; set; }
        public ReportQuestionViewModel VisibilityControlledViewModel { get; set; }
        public ListingDataTemplateType TemplateType { get; set; }
        public bool IsEditingEnabled { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportQuestionViewModel" /> class.
        /// </summary>
        public ReportQuestionViewModel(IReportQuestionModel question, IReportAnswerViewModel answer, IReportStructureModel structureModel, IPitchRatingLoader pitchRatingLoader = null)
        {
            _question = question;
            _answer = answer;
            _pitchRatingLoader = pitchRatingLoader;
            StructureModel = structureModel;

            // create model for each nested answer
            if (_question.NestedAnswers?.Any() ?? false)
            {
                // Each nested answer list gets a new GUID. Edit requests from the display groups
                // find their wrapper by this id, so the ids must stay the same while the view is
                // shown.
                NestedAnswers = _question.NestedAnswers
                    .Select(al => new NestedAnswersWrapperModel() { Answers = al, UniqueId = Guid.NewGuid().ToString() })
                    .ToList();
            }
        }

        public override void Cleanup()
        {
            base.Cleanup();
            // Dropped so that a later pitch rating command does nothing, because
            // CalculatePitchRating checks for null.
            _pitchRatingLoader = null;
        }

        /// <summary>
        /// Gets or sets the question
        /// </summary>
        public IReportQuestionModel Question
        {
            get => _question;
            set => Set(() => Question, ref _question, value);
        }

        /// <summary>
        /// Gets or sets answer view model
        /// </summary>
        public IReportAnswerViewModel Answer
        {
            get => _answer;
            set => Set(() => Answer, ref _answer, value);
        }

        /// <summary>
        /// Gets wheter question is a pitch rating question
        /// </summary>
        public bool IsPitchRatingQuestion => Question.IsPitchRatingQuestion;

        // Pitch rating load error text
        public string PitchRatingLoadError
        {
            get => _pitchRatingLoadError;
            set => Set(() => PitchRatingLoadError, ref _pitchRatingLoadError, value);
        }

        // if question is pitch rating question and failed loading, this will be true
        public bool ShowPitchRatingLoadError
        {
            get => _showPitchRatingLoadError;
            set => Set(() => ShowPitchRatingLoadError, ref _showPitchRatingLoadError, value);
        }

        // If question is a pitch rating question and fetching the pitch rating, this will be true
        public bool IsLoadingPitchRating
        {
            get => _isLoadingPitchRating;
            set => Set(() => IsLoadingPitchRating, ref _isLoadingPitchRating, value);
        }

        // Only applies to two column report: property set in the view controller to determine if this template should be grouped with others or not
        public bool IsGrouped { get; set; }

        // Only applies to two column report: first question in one or more groups will show the full question text
        public bool IsFirstInGroup { get; set; }

        // Only applies to two column report: last question in one or more groups will have an underline under it's template
        public bool IsLastInGroup { get; set; }

        // Complex number question 
        public bool IsComplexNumberInput => Question.MobileQuestionType == ReportQuestionType.Complex;

        // set to true to higlight required input not provided
        public bool HighlightInputRequired
        {
            get => _highlightInputRequired;
            set
            {
                if (Set(() => HighlightInputRequired, ref _highlightInputRequired, value))
                {
                    RaisePropertyChanged(() => BorderInputColor);
                    RaisePropertyChanged(() => ShowBorderInputColor);
                }
            }
        }

        public IVisibilityConditionModel VisibilityCondition { get; set; }

        /// <summary>
        /// Determines whether or not this question is visible in the UI or not, depending on if it's controlling view model requires
        /// it to be visible or not.
        /// </summary>
        public bool IsQuestionVisible
        {
            get
            {
                // special case
                const int TIME_LOST_QUESTION_ID = 313;
                const int TIME_LOST_EFFECT_QUESTION_ID = 113;
                const string TIME_LOST_VISIBLE_OPTION = "Other";

                // Question 313 depends on question 113 in a special way. It is shown only when
                // some nested answer of 113 says "Other", ignoring case. The general visibility
                // condition is never checked for it.
                if (Question.QuestionId == TIME_LOST_QUESTION_ID && VisibilityControlViewModel != null &&
                    VisibilityControlViewModel.Question.QuestionId == TIME_LOST_EFFECT_QUESTION_ID)
                {
                    // if any of the nested answers contain the value "Other"
                    if (VisibilityControlViewModel.NestedAnswers.Any(na => na.Answers.Any(
                            a => a.AnswerText.Equals(TIME_LOST_VISIBLE_OPTION, StringComparison.OrdinalIgnoreCase))))
                    {
                        return true;
                    }

                    // cleanup comments
                    if (!string.IsNullOrWhiteSpace(Question.Answer?.Comments))
                    {
                        // This getter has a side effect: while the question is hidden, any
                        // comments it held are cleared. Every read of the getter can wipe the
                        // stored answer text.
                        Question.Answer.Comments = string.Empty;
                        RaisePropertyChanged("AnswerText");
                    }

                    return false;
                }

                // check if there is a visibility condition
                if (VisibilityCondition != null && VisibilityControlViewModel != null)
                {
                    // The condition matches by label. It compares the controlling answer's
                    // Comments text with the label of the option, not with the option id. If the
                    // option id is not among the controlling question's options, the question
                    // stays visible.
                    if (VisibilityControlViewModel.Question.Options.Any(o => o.OptionId == VisibilityCondition.OptionId))
                    {
                        var option = VisibilityControlViewModel.Question.Options.FirstOrDefault(o => o.OptionId == VisibilityCondition.OptionId);

                        if (option != null)
                        {
                            if (!string.IsNullOrWhiteSpace(VisibilityControlViewModel.Answer?.Answer?.Comments) &&
                                VisibilityControlViewModel.Answer.Answer.Comments.Equals(option.Label, StringComparison.OrdinalIgnoreCase))
                            {
                                return true;
                            }

                            return false;
                        }
                    }
                }

                return true;
            }
        }

        // The color of the border input
        public Color BorderInputColor => HighlightInputRequired ? Color.Red : Color.FromHex("#E6E7E8");

        // show border input color
        public bool ShowBorderInputColor => HighlightInputRequired;

        /// <summary>
        /// Gets or sets the nested answers.
        /// </summary>
        public List<NestedAnswersWrapperModel> NestedAnswers
        {
            get => _nestedAnswers;
            set => Set(() => NestedAnswers, ref _nestedAnswers, value);
        }

        /// <summary>
        /// Gets the multiline question answer
        /// </summary>
        public ComplexQuestionViewModel MultilineQuestionAnswersDisplay
        {
            get
            {
                // A new object is built on every read, so changes to NestedAnswers appear only
                // after a property change is raised for this property.
                var complexViewModel = new ComplexQuestionViewModel
                {
                    Answers = new List<ComplexQuestionAnswersGroupViewModel>()
                };

                var nestedQuestions = Question.NestedQuestions;
                if (nestedQuestions != null && nestedQuestions.Any() && NestedAnswers.Any())
                {
                    foreach (var nestedAnswer in NestedAnswers)
                    {
                        var complexMaster = new ComplexQuestionAnswersGroupViewModel
                        {
                            Answers = new List<ComplexQuestionAnswerModel>(),
                            IsEditable = IsEditingEnabled
                        };

                        complexMaster.EditCommand = new Command(RequestComplexAnswerEditing);
                        complexMaster.UniqueId = nestedAnswer.UniqueId;

                        var questionIndex = 0;

                        foreach (var nestedAnswerPart in nestedAnswer.Answers)
                        {
                            // Nested answer parts line up with NestedQuestions by position. If
                            // there are more parts than nested questions, indexing throws.
                            var nestedQuestion = nestedQuestions[questionIndex];
                            questionIndex++;

                            // A part is hidden only when its question is required, has a
                            // visibility condition, and the answer text is blank.
                            if (!nestedQuestion.IsRequired || nestedQuestion.VisibilityCondition == null || !string.IsNullOrWhiteSpace(nestedAnswerPart.AnswerText))
                            {
                                complexMaster.Answers.Add(new ComplexQuestionAnswerModel()
                                {
                                    Question = nestedQuestion.Question,
                                    Answer = nestedAnswerPart.AnswerText
                                });
                            }
                        }

                        complexViewModel.Answers.Add(complexMaster);
                    }

                    // take the last one and make sure it has no line under it
                    var last = complexViewModel.Answers.LastOrDefault();
                    if (last != null)
                    {
                        last.IsLast = true;
                    }
                }

                return complexViewModel;
            }
        }

        /// <summary>
        /// Gets the multi choice options.
        /// </summary>
        public List<IElementOptionModel> MultichoiceOptions => GetValidOptions();

        /// <summary>
        /// Gets the multi choice segmented options.
        /// </summary>
        public List<SegmentedButtonOption> MultichoiceSegmentedOptions
            => GetValidOptions().Select(o => new SegmentedButtonOption()
            {
                Label = o.Label
            }).ToList();

        // gets the valid options as they appear in the view
        private List<IElementOptionModel> GetValidOptions()
        {
            // remove null option if they exist
            if (TemplateType == ListingDataTemplateType.MultiChoiceRadioButtons)
            {
                // Option id 0 is the "none" choice. Radio buttons leave it out, so indexes here
                // differ from indexes into Question.Options.
                return Question.Options.Where(o => o.OptionId != 0).ToList();
            }

            return Question.Options;
        }

        /// <summary>
        /// Used to determine whether or not to display an option to clear the selection
        /// </summary>
        public bool ShowSegmentedOptionsClearButton
            => Question.Options.Any(o => o.OptionId == 0) && (Answer?.Answer?.OptionId > 0);

        /// <summary>
        /// Gets or sets the selected segmented option menu item INDEX within the list
        /// </summary>
        public int SelectedOptionIndex
        {
            get => GetSelectedOptionIndex();
            set
            {
                SetSelectedOptionIndex(value);
                RaisePropertyChanged(() => ShowSegmentedOptionsClearButton);
            }
        }

        /// <summary>
        /// Gets the highest value text.
        /// </summary>
        public string HighestValueText => Question.HighestValueLabel;

        /// <summary>
        /// Gets the lowest value text.
        /// </summary>
        public string LowestValueText => Question.LowestValueLabel;

        /// <summary>
        /// Gets wheter to show the highest / lowest value snippet.
        /// </summary>
        public bool ShowHighestOrLowestValueText => !string.IsNullOrWhiteSpace(Question.HighestValueLabel) ||
                                                    !string.IsNullOrWhiteSpace(Question.LowestValueLabel);

        /// <summary>
        /// Gets the answer text.
        /// </summary>
        public string AnswerText
        {
            get => Answer.TextAnswer;
            set
            {
                Answer.TextAnswer = value;
                QuestionAnswerEditedEvent?.Invoke(this);
            }
        }

        /// <summary>
        /// Gets the numeric answer text.
        /// </summary>
        public string NumericAnswerText
        {
            // Reads Comments but writes TextAnswer. Text that does not parse as a double is
            // dropped without notice, except that empty text clears the value.
            get => Answer.Answer.Comments;
            set
            {
                double val;

                if (string.IsNullOrWhiteSpace(value) || double.TryParse(value, out val))
                {
                    Answer.TextAnswer = value;
                    QuestionAnswerEditedEvent?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// The question text
        /// </summary>
        public string QuestionText
        {
            get
            {
                // In a group only the first question shows the full text, and the rest show an
                // empty string.
                if (IsGrouped && !IsFirstInGroup)
                {
                    return string.Empty;
                }

                return Question.Question;
            }
        }

        /// <summary>
        /// The question text
        /// </summary>
        public string GroupedQuestionText => Question.DuplicateLabel;

        /// <summary>
        /// The question description
        /// </summary>
        public string QuestionDescriptionText => Question.Description;

        /// <summary>
        /// The external link text.
        /// </summary>
        public string QuestionLinkText => Question.ExternalInfoLink?.Label;

        /// <summary>
        /// Gets the "AddMultilineAnswerCommand"
        /// </summary>
        public Command AddMultilineAnswerCommand =>
            _addMultiLineAnswerCmd ?? (_addMultiLineAnswerCmd = new Command(() =>
            {
                // send event
                AddMultilineAnswerEvent?.Invoke(this);
            }));
       
        /// <summary>
        /// Gets the "LinkTapped" command.
        /// </summary>
        public Command LinkTappedCommand =>
            _linkTappedCmd ?? (_linkTappedCmd = new Command(() => { LinkTapped(); }));

        /// <summary>
        /// Gets the "ViewListViewPickerCommand" command.
        /// </summary>
        public Command ViewListViewPickerCommand =>
            _viewListViewPickerCmd ?? (_viewListViewPickerCmd = new Command(ViewListViewPicker));

        /// <summary>
        /// Gets the "LoadPitchRatingCommand" command.
        /// </summary>
        public Command LoadPitchRatingCommand =>
            _loadPitchRatingCmd ?? (_loadPitchRatingCmd = new Command(async () => await CalculatePitchRating()));

        /// <summary>
        /// Gets the "ClearSegmentedInputTapped" command.
        /// </summary>
        public Command ClearSegmentedInputTapped =>
            _clearSegmentedInputTapped ?? (_clearSegmentedInputTapped = new Command(() => ClearSelectedOption()));

        /// <summary>
        /// Gets and sets the "display mode" of this question.
        /// If the UI is in small mode, some utilities will be open by default.
        /// </summary>
        public bool DisplayModeSmall { get; set; }

        #region Public methods

        /// <summary>
        /// Determines whether or not the user has entered something for this record. This is used to set the status icon in the parent UI item.
        /// </summary>
        /// <returns><c>true</c>, if answer was haved, <c>false</c> otherwise.</returns>
        public bool HasAnswer()
        {
            if (Answer != null && Question != null)
            {
                // special cases
                if (IsGrouped)
                {
                    // A grouped question always counts as answered.
                    return true;
                }

                if (Question.MobileQuestionType == ReportQuestionType.Comment)
                {
                    // Comment questions count as answered when either the wrapped list or the
                    // model's own nested answers are non-empty.
                    return NestedAnswers?.Any() == true || Question.NestedAnswers?.Any() == true;
                }

                // default
                return Answer.HaveAnswer(Question.MobileQuestionType);
            }

            return false;
        }

        #endregion

        #region private methods

        // initiate the editing of a complex answer
        private void RequestComplexAnswerEditing(object sender)
        {
            var answerGroup = sender as ComplexQuestionAnswersGroupViewModel;
            if (answerGroup != null)
            {
                var answerWrapper = NestedAnswers.FirstOrDefault(n => n.UniqueId == answerGroup.UniqueId);

                if (answerWrapper != null)
                {
                    EditMultilineAnswerEvent?.Invoke(this, answerWrapper);
                }
            }
        }

        // sets the selected option to the "none"
        private void ClearSelectedOption()
        {
            var noneOption = Question.Options.FirstOrDefault(o => o.OptionId == 0);

            if (noneOption != null)
            {
                Answer.SetSelectedOption(noneOption);
                RaisePropertyChanged(() => SelectedOptionIndex);
            }
        }

        // navigate to the external link
        private void LinkTapped()
        {
            if (Question.ExternalInfoLink == null || string.IsNullOrWhiteSpace(Question.ExternalInfoLink.Value))
            {
                return;
            }

            Uri uri;
            // Relative links are rejected, and only absolute URIs are opened.
            if (!Uri.TryCreate(Question.ExternalInfoLink.Value, UriKind.RelativeOrAbsolute, out uri) || uri == null || !uri.IsAbsoluteUri)
            {
                ExceptionHelper.Handle(@"Invalid external link: " + Question.ExternalInfoLink.Label);
                return;
            }

            // check if its a pdf
            if (Path.HasExtension(uri.AbsolutePath) && Path.GetExtension(uri.AbsolutePath).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
            {
                NavigationHelper.NavigateTo("pdfView", uri);
            }
            else
            {
                // otherwise open it in the web view
                var viewModel = new WebViewViewModel()
                {
                    Uri = Question.ExternalInfoLink.Value
                };
                NavigationHelper.NavigateTo("webView", viewModel);
            }
        }

        // displays the list view pickers
        private void ViewListViewPicker()
        {
            if (Question.MobileQuestionType != ReportQuestionType.Picklist)
            {
                return;
            }

            // display the list view picker
            var model = new FullscreenPickerViewModel(this);
            // The picker writes the answer back through this view model, since it receives this
            // view model as its QuestionVM.
            NavigationHelper.ShowModalDialogPageInStack("fullscreenPickerView", model, "Close");
        }

        // will determine the rating for pitch inspection questions
        private async Task CalculatePitchRating()
        {
            if (_pitchRatingLoader != null)
            {
                ShowPitchRatingLoadError = false;
                IsLoadingPitchRating = true;

                // Starts true so that an exception, a null result, an id of 0 or less, or an
                // unknown option all show the error.
                var error = true;

                try
                {
                    // invoke the report structure loader
                    var result = await _pitchRatingLoader.LoadPitchRating(Question);

                    // manage result
                    if (result != null && result.OptionId > 0)
                    {
                        // save as answer
                        var option = Question.Options.FirstOrDefault(o => o.OptionId == result.OptionId);

                        if (option != null)
                        {
                            Answer.SetSelectedOption(option);
                            RaisePropertyChanged(() => SelectedOptionIndex);
                            error = false;
                        }
                    }
                }
                catch (Exception)
                {
                }

                // display an error
                if (error)
                {
                    PitchRatingLoadError = "Could not calculate a Pitch Rating";
                }
                ShowPitchRatingLoadError = error;
                IsLoadingPitchRating = false;
            }
        }

        // gets the selected option menu item INDEX within the list
        private int GetSelectedOptionIndex()
        {
            if (Answer != null && Question != null)
            {
                return Answer.GetSelectedOptionIndex(GetValidOptions());
            }

            return -1;
        }

        /// <summary>
        /// Gets the selected option from the current Answer.
        /// </summary>
        /// <returns>The selected option.</returns>
        public IElementOptionModel GetSelectedOption()
        {
            if (Answer != null && Question != null)
            {
                var validOptions = GetValidOptions();
                var selectedOption = Answer.GetSelectedOptionIndex(validOptions);

                // The bounds check guards against an index from the answer that falls outside the
                // filtered list.
                if (selectedOption != -1 && selectedOption < validOptions.Count)
                {
                    return validOptions[selectedOption];
                }
            }

            return null;
        }

        // sets the selected option menu item INDEX within the list
        private void SetSelectedOptionIndex(int index)
        {
            var options = GetValidOptions();
            // Indexes outside the valid options are ignored, with no event and no change.
            if (Answer != null && index >= 0 && index < options.Count)
            {
                var matched = options[index];

                Answer.SetSelectedOption(matched);
                QuestionAnswerEditedEvent?.Invoke(this);

                // This notifies the question whose options this one controls, so that it works out
                // its visibility again.
                OptionsControlledViewModel?.RaisePropertyChanged("IsQuestionVisible");
            }
        }

        #endregion
    }
}
