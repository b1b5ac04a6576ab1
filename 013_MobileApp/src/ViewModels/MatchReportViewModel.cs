/*
 * Loads a match report through IMatchReportService and flattens its parts, sections and questions
 * into one list of listing view models for the UI. It tracks answer edits and multiline answers
 * entered through a modal, then saves answers back grouped per report part. Setting MatchId,
 * ReportTypeId or ReportUniqueId to a new value clears the loaded state. LoadDataAsync then
 * fetches the report, and ProcessApiReport builds the list on a worker thread and publishes it on
 * the main thread. When a single pitch rating question is found, the answers of its contributor
 * questions are snapshotted, and later changes are compared with that snapshot. A differing
 * snapshot shows a recalculation hint and makes saving ask the user to confirm the rating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MobileApp.Contracts.Enums;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Models.ReportStructure;
using MobileApp.Contracts.Services;
using MobileApp.DependencyService;
using MobileApp.Helpers;
using MobileApp.Interfaces;
using MobileApp.Models;
using MobileApp.Models.Internal;
using MobileApp.Models.ReportStructure;
using MobileApp.ViewModels.Base;
using MobileApp.ViewModels.ReportQuestions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.ViewModels
{
    /// <summary>
    /// Implements IPitchRatingLoader. Every ReportQuestionViewModel built in ProcessApiReport
    /// receives this instance, so a question can call LoadPitchRating.
    /// </summary>
    public class MatchReportViewModel : AppViewModelBase, IPitchRatingLoader
    {
        private IMatchReportService _reportService;
        /// <summary>
        /// The report last passed to ProcessApiReport. SaveReportImpl builds one save model per
        /// entry in its ReportParts, and the external link properties read from it. ResetAllApiData
        /// sets it back to null.
        /// </summary>
        private IReportModel _apiReportModel;
        private IPitchRatingCalculatorService _pitchRatingCalculatorService;
        /// <summary>
        /// Snapshot of the contributor answers, taken when the report was processed or when the
        /// pitch rating option last changed. Later models are compared with it using Equals to
        /// decide whether the selected rating may be stale.
        /// </summary>
        private PitchRatingCalculationModel _currentPitchRatingCalculationState;
        /// <summary>
        /// The single qualifying pitch rating question found while processing. It stays null when
        /// there is none, or when exactly two qualifying questions were found.
        /// </summary>
        private ReportQuestionViewModel _pitchRatingQuestion;
        /// <summary>
        /// Option id of the pitch rating answer when the snapshot was taken. 0 means no option is
        /// selected, which suppresses the recalculation hint in
        /// PitchRatingContributorQuestion_PropertyChanged.
        /// </summary>
        private int _currentPitchRatingOptionId;

        private Guid _matchId = Guid.Empty;
        private string _reportTypeId;
        private string _reportUniqueId;

        private bool _isLoaded;
        private bool _isRefreshing;
        private MatchViewModel _match;

        /// <summary>
        /// Holds headers, part titles, sections, questions and section links in display order. Its
        /// items hold event subscriptions back to this view model, which ResetAllApiData removes.
        /// </summary>
        private List<IReportViewModel> _questions = new List<IReportViewModel>();
        private bool _isEditableReport = true;
        private bool _isIncomplete = true;

        #region Commands

        private Command _saveCmd;
        private Command _saveModalInputCmd;
        private Command _deleteModalInputCmd;
        private Command _closeModalInputCmd;
        private Command _completeCmd;
        private Command _viewExternalLinkCmd;

        #endregion

        #region Events

        /// <summary>
        /// Raised on the main thread after a modal save changes a question's multiline answers, so
        /// the view can re-measure the cell.
        /// </summary>
        public event CellResizingEventHandler CellResizingEventHandler;
        /// <summary>
        /// Raised when modal validation fails and asks for the modal to scroll to its end.
        /// </summary>
        public event CellResizingEventHandler ModalInputScrollToEndEventHandler;

        #endregion

        private bool _showInputModal;
        private ModalInputViewModel _modalInputVM;

        public MatchReportViewModel(IMatchReportService reportService, IPitchRatingCalculatorService pitchRatingCalculatorService)
        {
            _reportService = reportService;
            _pitchRatingCalculatorService = pitchRatingCalculatorService;
        }

        /// <summary>
        /// Assigning any value, even an unchanged one, closes the input modal. Only a different id
        /// clears the loaded report, and it does so before the new id is stored.
        /// </summary>
        public Guid MatchId
        {
            get => _matchId;
            set
            {
                if (value != _matchId)
                {
                    ResetAllData();
                }

                ModalInputVM = null;
                ShowInputModal = false;
                _matchId = value;
            }
        }

        public string ReportTypeId
        {
            get => _reportTypeId;
            set
            {
                // Unlike MatchId, an unchanged value leaves the modal and the loaded data as they
                // are.
                if (value != _reportTypeId)
                {
                    _reportTypeId = value;
                    ResetAllData();
                }
            }
        }

        public string ReportUniqueId
        {
            get => _reportUniqueId;
            set
            {
                if (value != _reportUniqueId)
                {
                    _reportUniqueId = value;
                    ResetAllData();
                }
            }
        }

        /// <summary>
        /// Hides the base IsLoaded with a bindable property. ProcessApiReport sets it to true and
        /// ResetAllData sets it to false. LoadDataAsync uses it to choose between the blocking
        /// loading dialog and the refresh indicator.
        /// </summary>
        public new bool IsLoaded
        {
            get => _isLoaded;
            set => Set(() => IsLoaded, ref _isLoaded, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => Set(() => IsRefreshing, ref _isRefreshing, value);
        }

        /// <summary>
        /// Set to true by any question's QuestionAnswerEditedEvent. Nothing in this class sets it
        /// back to false, including ResetAllData.
        /// </summary>
        public bool AnswersEdited { get; private set; }

        public List<IReportViewModel> Questions
        {
            get => _questions;
            set => Set(() => Questions, ref _questions, value);
        }

        /// <summary>
        /// Raises PropertyChanged even when the value is unchanged, unlike the properties that go
        /// through Set.
        /// </summary>
        public bool IsEditableReport
        {
            get => _isEditableReport;
            set
            {
                _isEditableReport = value;
                RaisePropertyChanged(nameof(IsEditableReport));
            }
        }

        public bool IsIncomplete
        {
            get => _isIncomplete;
            set => Set(() => IsIncomplete, ref _isIncomplete, value);
        }

        public MatchViewModel Match
        {
            get => _match;
            set => Set(() => Match, ref _match, value);
        }

        /// <summary>
        /// Both link properties derive from a field, so ProcessApiReport raises their change
        /// notifications by hand. They report no link while no report is loaded.
        /// </summary>
        public string ExternalLink => _apiReportModel?.ExternalLink?.Label;

        public bool HasExternalLink => _apiReportModel?.ExternalLink != null;

        #region Commands

        /// <summary>
        /// Each command is created on first access and then reused for the life of the view model.
        /// </summary>
        public Command SaveCommand => _saveCmd ?? (_saveCmd = new Command(async () => { await SaveReport(); }));

        public Command SaveModalInputCommand =>
            _saveModalInputCmd ?? (_saveModalInputCmd = new Command(async () => { await SaveModalInput(); }));

        public Command DeleteModalInputCommand =>
            _deleteModalInputCmd ?? (_deleteModalInputCmd = new Command(async () => { await DeleteModalInput(); }));

        public Command CloseModalInputCommand =>
            _closeModalInputCmd ?? (_closeModalInputCmd = new Command(() => { CloseModalInput(); }));

        public Command CompleteCommand => _completeCmd ?? (_completeCmd = new Command(async () => { await CompleteReport(); }));

        public Command ViewExternalLinkCommand =>
            _viewExternalLinkCmd ?? (_viewExternalLinkCmd = new Command(ViewExternalLink));

        #endregion

        public bool ShowInputModal
        {
            get => _showInputModal;
            set => Set(() => ShowInputModal, ref _showInputModal, value);
        }

        public ModalInputViewModel ModalInputVM
        {
            get => _modalInputVM;
            set => Set(() => ModalInputVM, ref _modalInputVM, value);
        }

        /// <summary>
        /// Does nothing while MatchId is empty. The first load shows a blocking dialog; a reload of
        /// an already loaded report uses the refresh indicator instead.
        /// </summary>
        public override async Task LoadDataAsync()
        {
            if (MatchId != Guid.Empty)
            {
                if (!IsLoaded)
                {
                    ShowLoadingDialog("Loading Report...");
                }
                else
                {
                    IsRefreshing = true;
                }

                // Default message, replaced only for ForbiddenException. Other exceptions are
                // logged and leave report null, so the empty-report branch below shows this
                // message.
                string eMsg = "Sorry, there was a problem loading the Match Report.";
                IReportModel report = null;
                try
                {
                    report = await _reportService.GetMatchReport(MatchId, ReportTypeId, ReportUniqueId);
                }
                catch (ForbiddenException)
                {
                    eMsg = "Sorry, you don't have permission to access this report.";
                    ExceptionHelper.Handle("Loading MatchReport - forbidden");
                }
                catch (Exception ex)
                {
                    ExceptionHelper.Handle(ex, "Loading MatchReport");
                }

                // A report with no parts is treated like a failed request: both indicators are
                // cleared and the message is shown. The current Questions list is kept.
                if (report == null || report.ReportParts == null || !report.ReportParts.Any())
                {
                    HideLoadingDialog();
                    IsRefreshing = false;

                    await ShowDialog(eMsg);
                    return;
                }

                // Building the view models runs off the UI thread. ProcessApiReport moves its
                // bound property updates back to the main thread itself.
                await Task.Run(() => { ProcessApiReport(report); });

                HideLoadingDialog();
                IsRefreshing = false;
            }
        }

        private void ViewExternalLink()
        {
            // Uses the report-level link. Section-level links arrive through
            // SectionLinkVM_LinkTappedEvent instead.
            if (_apiReportModel?.ExternalLink?.Value == null || string.IsNullOrWhiteSpace(_apiReportModel.ExternalLink.Value))
            {
                return;
            }

            ViewExternalLink(_apiReportModel.ExternalLink);
        }

        private void ViewExternalLink(IStringFieldModel link)
        {
            if (link?.Value == null || string.IsNullOrWhiteSpace(link.Value))
            {
                return;
            }

            // The link's Authorize flag is carried into IsAuthenticatedLink on the web view model.
            var webViewVM = new WebViewViewModel {IsAuthenticatedLink = link.Authorize, Uri = link.Value};
            NavigationHelper.NavigateTo("webView", webViewVM);
        }

        /// <summary>
        /// Unsubscribes from the previous view models, then walks parts and sections in order. It
        /// creates question view models, links visibility pairs, marks repeated questions as groups
        /// and picks the pitch rating question. All bound properties are published in one
        /// main-thread block at the end.
        /// </summary>
        private void ProcessApiReport(IReportModel report)
        {
            // Clearing first detaches handlers from the previous question view models, so an edit
            // in an old list cannot mark this report as edited.
            ResetAllApiData();
            _apiReportModel = report;
            if (report == null || report.ReportParts == null || !report.ReportParts.Any())
            {
                return;
            }

            var reportListingVMs = new List<IReportViewModel>();

            // The header row is added only when the report has a name.
            if (!string.IsNullOrWhiteSpace(report.ReportName))
            {
                var reportHeaderVM = new ReportHeaderViewModel {Name = report.ReportName, Description = report.Description};
                reportListingVMs.Add(reportHeaderVM);
            }
            ReportQuestionViewModel pitchRatingQuestion = null;
            int partCount = 0;
            foreach (IReportStructureModel reportPart in report.ReportParts)
            {
                // Part titles appear only when there are two or more parts; a single-part report
                // goes straight to its sections.
                if (report.ReportParts.Count > 1)
                {
                    reportListingVMs.Add(new ReportPartViewModel {Title = reportPart.Name});
                }

                // Section numbering restarts at 1 for each part and follows the Order sort, not
                // the order of the API list.
                int secIndex = 1;
                foreach (IReportSectionModel section in reportPart.ReportSections.OrderBy(s => s.Order))
                {
                    reportListingVMs.Add(new ReportSectionViewModel(section, secIndex));

                    var questionVMs = new List<ReportQuestionViewModel>();

                    // These question ids and the option label are matched only within the current
                    // section, to link a visibility pair after its questions are built.
                    int timeLostQuestionId = 113;
                    int quickTakeQuestionId = 313;
                    string timeLostVisibleOption = "Other";
                    ReportQuestionViewModel quickTakeQuestionVM = null;

                    foreach (IReportQuestionModel question in section.Questions)
                    {
                        IReportAnswerModel answer = question.Answer;
                        // A question without an answer gets an empty answer tied to its question
                        // id and the part's report id. This gives every question view model an
                        // answer to edit and later save.
                        if (answer == null)
                        {
                            answer = new ReportAnswerModel {QuestionId = question.QuestionId, ReportId = reportPart.ReportId};
                        }

                        var answerVM = new ReportAnswerViewModel(answer);

                        // Ensures NestedAnswers is non-null before the question view model is
                        // built from it.
                        question.NestedAnswers = question.NestedAnswers ?? new List<List<IReportAnswerPartModel>>();
                        var questionVM = new ReportQuestionViewModel(question, answerVM, reportPart, this);
                        // These three subscriptions are removed again in ResetAllApiData.
                        questionVM.QuestionAnswerEditedEvent += ReportQuestionVM_AnswerEdited;
                        questionVM.AddMultilineAnswerEvent += ReportQuestionVM_AddMultilineAnswerEvent;
                        questionVM.EditMultilineAnswerEvent += ReportQuestionVM_EditMultilineAnswerEvent;

                        // A read-only flag on either the report or the question disables editing.
                        // SaveReportImpl also skips such questions.
                        if (report.IsReadonly || question.IsReadonly)
                        {
                            questionVM.IsEditingEnabled = false;
                        }

                        questionVMs.Add(questionVM);

                        if (question.QuestionId == quickTakeQuestionId)
                        {
                            quickTakeQuestionVM = questionVM;
                        }

                        // A question qualifies only if it also lists contributor question ids. The
                        // first qualifying question becomes the candidate; meeting a second one
                        // logs it and clears the candidate.
                        if (questionVM.IsPitchRatingQuestion && questionVM.Question.PitchRatingCalculationQuestionsIds?.Any() == true)
                        {
                            if (pitchRatingQuestion?.IsPitchRatingQuestion == true)
                            {
                                Console.WriteLine($"already had a pitch rating, but found another pitch rating q id={questionVM.Question.QuestionId} ('{questionVM.Question.Code ?? "unknown code"}')");
                                pitchRatingQuestion = null;
                            }
                            else
                            {
                                pitchRatingQuestion = questionVM;
                            }
                        }
                    }

                    // If the section has the question with quickTakeQuestionId, look for a
                    // question with timeLostQuestionId that has an Integer nested question
                    // offering an option labelled timeLostVisibleOption (case-insensitive). When
                    // one is found, it controls the visibility of the quick-take question.
                    if (quickTakeQuestionVM != null)
                    {
                        var timeLostQuestionVM = questionVMs.FirstOrDefault(vm =>
                            vm.Question.QuestionId == timeLostQuestionId && vm.Question.NestedQuestions.Any(nq =>
                                nq.Options.Any(o => o.Label.Equals(timeLostVisibleOption, StringComparison.OrdinalIgnoreCase)) &&
                                nq.MobileQuestionType == ReportQuestionType.Integer));
                        if (timeLostQuestionVM != null)
                        {
                            quickTakeQuestionVM.VisibilityControlViewModel = timeLostQuestionVM;
                            timeLostQuestionVM.VisibilityControlledViewModel = quickTakeQuestionVM;
                        }
                    }

                    // Entries sharing a QuestionId within a section are flagged as a group. For
                    // example, three entries with id 7 all get IsGrouped; the first gets
                    // IsFirstInGroup and the third IsLastInGroup. Only grouped questions count as
                    // contributors in BuildPitchRatingCalculationModel.
                    foreach (var group in questionVMs.GroupBy(q => q.Question.QuestionId).Where(g => g.Count() > 1).ToList())
                    {
                        var groupedVMs = group.ToList();
                        if (groupedVMs != null && groupedVMs.Any())
                        {
                            foreach (var groupedVM in groupedVMs)
                            {
                                groupedVM.IsGrouped = true;
                                groupedVM.IsFirstInGroup = false;
                            }

                            groupedVMs.FirstOrDefault().IsFirstInGroup = true;
                            groupedVMs.LastOrDefault().IsLastInGroup = true;
                        }
                    }

                    if (questionVMs.Any())
                    {
                        reportListingVMs.AddRange(questionVMs);
                    }

                    // A section link row is added only when the external link exists; the internal
                    // link is passed along as it is.
                    if (section.ExternalReportLink != null)
                    {
                        var sectionLinkVM = new SectionLinkViewModel(section.InternalReportLink, section.ExternalReportLink);
                        sectionLinkVM.LinkTappedEvent += SectionLinkVM_LinkTappedEvent;
                        reportListingVMs.Add(sectionLinkVM);
                    }

                    secIndex++;
                }

                partCount++;
            }

            if (pitchRatingQuestion != null)
            {
                _pitchRatingQuestion = pitchRatingQuestion;
                // The handler is removed before it is added, so it is attached at most once to the
                // answer.
                if (_pitchRatingQuestion.Answer is ReportAnswerViewModel answer)
                {
                    answer.PropertyChanged -= PitchRatingQuestion_PropertyChanged;
                    answer.PropertyChanged += PitchRatingQuestion_PropertyChanged;

                    // Capturing the option id lets PitchRatingQuestion_PropertyChanged ignore
                    // notifications that do not change it.
                    _currentPitchRatingOptionId = answer.Answer.OptionId;
                }

                // Passing true subscribes to each contributor answer, so later option changes can
                // flag the rating as possibly stale.
                _currentPitchRatingCalculationState = BuildPitchRatingCalculationModel(reportListingVMs, pitchRatingQuestion.Question, true);
            }

            // Bound properties change only on the main thread. IsLoaded becomes true after
            // Questions holds the new list.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                IsEditableReport = !report.IsReadonly;
                IsIncomplete = !report.IsCompleted;

                // Match is replaced only when the report includes one; otherwise the previous
                // Match stays.
                if (report.Match != null)
                {
                    var matchVM = new MatchViewModel(report.Match) {ShowBasicInfo = true};
                    Match = matchVM;
                }

                Questions = reportListingVMs;
                IsLoaded = true;
                RaisePropertyChanged(() => ExternalLink);
                RaisePropertyChanged(() => HasExternalLink);
            });
        }

        private void SectionLinkVM_LinkTappedEvent(object sender, IStringFieldModel link)
        {
            ViewExternalLink(link);
        }

        /// <summary>
        /// Opens the modal in edit mode for an existing set of nested answers, but only for
        /// questions that have nested questions.
        /// </summary>
        private void ReportQuestionVM_EditMultilineAnswerEvent(ReportQuestionViewModel sender, NestedAnswersWrapperModel answers)
        {
            if (sender?.Question?.NestedQuestions?.Any() == true)
            {
                ModalInputVM = new ModalInputViewModel(sender, answers, isEditMode: true);
                ShowInputModal = true;
            }
        }

        /// <summary>
        /// Opens an empty modal for adding a new nested entry; senders that are not question view
        /// models, or that have no nested questions, are ignored.
        /// </summary>
        private void ReportQuestionVM_AddMultilineAnswerEvent(object sender)
        {
            if (sender is ReportQuestionViewModel questionVM)
            {
                if (questionVM.Question?.NestedQuestions?.Any() == true)
                {
                    ModalInputVM = new ModalInputViewModel(questionVM, null, isEditMode: false);
                    ShowInputModal = true;
                }
            }
        }

        private void ReportQuestionVM_AnswerEdited(object sender)
        {
            AnswersEdited = true;
        }

        /// <summary>
        /// Discards the modal state without touching the question's answers.
        /// </summary>
        private void CloseModalInput()
        {
            ModalInputVM = null;
            ShowInputModal = false;
        }

        /// <summary>
        /// Delete shares the SaveModalInput flow, with the delete flag set so validation cannot
        /// block it.
        /// </summary>
        private async Task DeleteModalInput()
        {
            await SaveModalInput(true);
        }

        /// <summary>
        /// Validation failures block only saving. A save stores the modal's answers as a new entry,
        /// either replacing the edited entry at the same index or being appended. A delete asks for
        /// confirmation, and cancelling returns early, leaving the modal open.
        /// </summary>
        private async Task SaveModalInput(bool delete = false)
        {
            if (ModalInputVM != null)
            {
                if (!ModalInputVM.ValidateAnswers(out bool scrollToEnd) && !delete)
                {
                    if (scrollToEnd)
                    {
                        ModalInputScrollToEndEventHandler?.Invoke(this);
                    }

                    await ShowDialog("Please answer all of the required questions.");
                    return;
                }

                var questionVM = ModalInputVM.ParentQuestion;
                var originalAnswers = ModalInputVM.AnswersModel;

                List<IReportAnswerPartModel> answers = ModalInputVM.GetAnswers();
                if (questionVM != null)
                {
                    // When every answer part has blank text, the nested answers are left unchanged
                    // and the modal is still closed below.
                    if (answers.Any(a => !string.IsNullOrWhiteSpace(a.AnswerText)))
                    {
                        if (delete)
                        {
                            // Finds the entry being edited by the UniqueId of the answers the
                            // modal was opened with; the index is -1 when the modal was opened to
                            // add an entry.
                            int oldAnswersIndex = originalAnswers != null
                                ? questionVM.NestedAnswers.FindIndex(n => n.UniqueId == originalAnswers.UniqueId)
                                : -1;
                            if (oldAnswersIndex >= 0)
                            {
                                if (await UserDialogs.Instance.ConfirmAsync("Are you sure you would like to delete these answers?",
                                    "Delete?", "Yes, Delete", "Cancel"))
                                {
                                    questionVM.NestedAnswers.RemoveAt(oldAnswersIndex);
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                // An unmatched delete is logged and the modal closes without
                                // changes.
                                ExceptionHelper.Handle("Error: couldn't find NestedAnswer to delete");
                            }
                        }
                        else if (answers != null && answers.Any())
                        {
                            // Each saved entry gets a fresh UniqueId, so an edited entry's id
                            // changes after saving.
                            var answersModel = new NestedAnswersWrapperModel
                            {
                                Answers = answers,
                                UniqueId = Guid.NewGuid().ToString()
                            };

                            int oldAnswersIndex = originalAnswers != null
                                ? questionVM.NestedAnswers.FindIndex(n => n.UniqueId == originalAnswers.UniqueId)
                                : -1;
                            if (oldAnswersIndex >= 0)
                            {
                                questionVM.NestedAnswers.RemoveAt(oldAnswersIndex);
                                questionVM.NestedAnswers.Insert(oldAnswersIndex, answersModel);
                            }
                            else
                            {
                                questionVM.NestedAnswers.Add(answersModel);
                            }
                        }
                        // Refreshes the question's answer summary and the visibility of any
                        // question it controls, such as the quick-take question linked in
                        // ProcessApiReport.
                        questionVM.RaisePropertyChanged(nameof(ReportQuestionViewModel.MultilineQuestionAnswersDisplay));
                        questionVM.VisibilityControlledViewModel?.RaisePropertyChanged(nameof(ReportQuestionViewModel.IsQuestionVisible));

                        Device.BeginInvokeOnMainThread(() => { CellResizingEventHandler?.Invoke(this); });
                    }
                }

                ModalInputVM = null;
            }

            ShowInputModal = false;
        }

        private async Task CompleteReport()
        {
            await SaveReportInternal(markCompleted: true);
        }

        public async Task SaveReport()
        {
            await SaveReportInternal(false);
        }

        /// <summary>
        /// When a pitch rating question exists and the contributor answers differ from the
        /// snapshot, the user must confirm the selected rating, and Back aborts the save. No prompt
        /// is shown when no rating option is selected.
        /// </summary>
        private async Task SaveReportInternal(bool markCompleted)
        {
            if (_pitchRatingQuestion != null && _currentPitchRatingCalculationState != null)
            {
                PitchRatingCalculationModel newPitchRatingState =
                    BuildPitchRatingCalculationModel(Questions, _pitchRatingQuestion.Question);
                if (newPitchRatingState != null && !_currentPitchRatingCalculationState.Equals(newPitchRatingState))
                {
                    IElementOptionModel pitchRatingOption = _pitchRatingQuestion.GetSelectedOption();
                    if (pitchRatingOption != null)
                    {
                        if (!await UserDialogs.Instance.ConfirmAsync(
                            $"Please confirm your Pitch Rating of '{pitchRatingOption.Label}'",
                            "Pitch Rating", "Confirm", "Back"))
                        {
                            return;
                        }
                    }
                }
            }

            // Prefers the platform ILoadingDialog and falls back to the base loading dialog when
            // it is missing or does not return true. fancyLoader records which loader each path
            // below must dismiss.
            bool fancyLoader = true;
            if (Xamarin.Forms.DependencyService.Get<ILoadingDialog>()?.ShowLoader("Saving Report...") != true)
            {
                fancyLoader = false;
                ShowLoadingDialog("Saving Report...");
            }

            string genericError = "Sorry, there was an error saving the Match Report";

            try
            {
                // SaveReportImpl runs on a worker thread.
                IReportSaveResponse response = await Task.Run(async () => { return await SaveReportImpl(markCompleted); });
                if (!fancyLoader)
                {
                    HideLoadingDialog();
                }

                bool success = false;
                if (response != null && response.SaveSuccessful)
                {
                    success = true;

                    var successMsg = !string.IsNullOrWhiteSpace(response.SuccessMsg) ?
                        response.SuccessMsg : (markCompleted ? "Completed" : "Saved");

                    // When the platform dialog can show the success message, it stays for 1.5
                    // seconds and is then dismissed. Otherwise a standard dialog shows the
                    // message. Either way the page navigates back after a successful save.
                    if (Xamarin.Forms.DependencyService.Get<ILoadingDialog>()?.ShowSuccessMessage(successMsg) == true)
                    {
                        await Task.Delay(1500);
                        Xamarin.Forms.DependencyService.Get<ILoadingDialog>()?.Dismiss();
                    }
                    else
                    {
                        if (fancyLoader)
                        {
                            Xamarin.Forms.DependencyService.Get<ILoadingDialog>()?.Dismiss();
                        }

                        await ShowDialog(successMsg);
                    }

                    NavigationHelper.GoBack();
                }

                if (!success)
                {
                    if (fancyLoader)
                    {
                        Xamarin.Forms.DependencyService.Get<ILoadingDialog>()?.Dismiss();
                    }

                    // A server-supplied error message is shown when present; a null response or a
                    // blank message falls back to genericError.
                    if (response != null && !response.SaveSuccessful && !string.IsNullOrWhiteSpace(response.ErrorMsg))
                    {
                        await ShowDialog(response.ErrorMsg);
                    }
                    else
                    {
                        await ShowDialog(genericError);
                    }
                }

                // The status is applied whenever a response exists, even after a failed save.
                // PendingReview leaves IsIncomplete and Match unchanged.
                if (response != null && response.ReportStatus != ReportStatus.PendingReview)
                {
                    if (response.ReportStatus == ReportStatus.Complete)
                    {
                        IsIncomplete = false;
                    }
                    else
                    {
                        IsIncomplete = true;
                    }

                    Match.UpdateStatus(response.ReportStatus);
                }
            }
            catch (Exception ex)
            {
                // Any exception closes whichever loader was shown and then shows the generic
                // message.
                ExceptionHelper.Handle(ex, "Exception saving Match Report");
                if (!fancyLoader)
                {
                    HideLoadingDialog();
                }
                else
                {
                    Xamarin.Forms.DependencyService.Get<ILoadingDialog>()?.Dismiss();
                }

                await ShowDialog(genericError);
            }
        }

        /// <summary>
        /// Builds one save model per report part, each starting with an empty answer list. Each
        /// answered, editable question's answer goes to the part that its StructureModel matches
        /// through EqualsAnswer. Questions without a structure model or matching part are logged
        /// and skipped, and the save continues.
        /// </summary>
        private async Task<IReportSaveResponse> SaveReportImpl(bool markCompleted)
        {
            if (_apiReportModel == null)
            {
                ExceptionHelper.Handle("Couldn't save report... _apiReportModel is null");
                return null;
            }

            var saveModels = new List<IReportPartAnswersModel>();
            foreach (var reportPart in _apiReportModel.ReportParts)
            {
                var saveModel = new ReportPartAnswersModel
                    {ReportId = reportPart.ReportId, ReportType = reportPart.ReportType, ReportUniqueId = reportPart.ReportUniqueId, Answers = new List<IReportAnswerModel>()};
                if (markCompleted)
                {
                    // IsCompleted is set only when completing; a plain save leaves it at its
                    // default.
                    saveModel.IsCompleted = markCompleted;
                }
                saveModels.Add(saveModel);
            }

            foreach (var question in Questions)
            {
                if (question is ReportQuestionViewModel questionVM && questionVM.HasAnswer() && questionVM.IsEditingEnabled)
                {
                    if (questionVM.StructureModel == null)
                    {
                        ExceptionHelper.Handle("Couldn't save Answer... StructureModel is null");
                        continue;
                    }

                    var saveReport = saveModels.FirstOrDefault(p => questionVM.StructureModel.EqualsAnswer(p));
                    if (saveReport == null)
                    {
                        ExceptionHelper.Handle("Couldn't save Answer... ReportPart is null");
                        continue;
                    }

                    var saveAnswer = questionVM.Answer.Answer;
                    // The answer model held by the question view model is stamped with the
                    // question's UniqueId before it is sent.
                    saveAnswer.UniqueId = questionVM.Question.UniqueId;
                    // Multiline answers are sent as AnswerParts, with one inner list per nested
                    // entry in display order. With no entries, AnswerParts is not assigned here.
                    if (questionVM.Question.MobileQuestionType == ReportQuestionType.MultilineString)
                    {
                        if (questionVM.NestedAnswers != null && questionVM.NestedAnswers.Any())
                        {
                            saveAnswer.AnswerParts = new List<List<IReportAnswerPartModel>>();
                            foreach (var item in questionVM.NestedAnswers)
                            {
                                saveAnswer.AnswerParts.Add(item.Answers);
                            }
                        }
                    }

                    saveReport.Answers.Add(saveAnswer);
                }
            }

            return await _reportService.SaveMatchReport(MatchId, ReportTypeId, ReportUniqueId, saveModels);
        }

        /// <summary>
        /// Also resets IsIncomplete and IsLoaded, so the next LoadDataAsync shows the full loading
        /// dialog again.
        /// </summary>
        public override void ResetAllData()
        {
            ResetAllApiData();

            IsIncomplete = true;
            IsLoaded = false;
        }

        private void ResetAllApiData()
        {
            // Every handler this class attached is removed and the visibility links are cleared
            // before Cleanup, so discarded view models keep no references back to this one.
            _questions.ForEach(q =>
            {
                if (q is ReportQuestionViewModel questionVM)
                {
                    questionVM.QuestionAnswerEditedEvent -= ReportQuestionVM_AnswerEdited;
                    questionVM.AddMultilineAnswerEvent -= ReportQuestionVM_AddMultilineAnswerEvent;
                    questionVM.EditMultilineAnswerEvent -= ReportQuestionVM_EditMultilineAnswerEvent;

                    if (questionVM.Answer is ReportAnswerViewModel answerVM)
                    {
                        answerVM.PropertyChanged -= PitchRatingContributorQuestion_PropertyChanged;
                        answerVM.PropertyChanged -= PitchRatingQuestion_PropertyChanged;
                    }

                    questionVM.VisibilityControlViewModel = null;
                    questionVM.VisibilityControlledViewModel = null;
                    questionVM.Cleanup();
                }
                else if (q is SectionLinkViewModel linkVM)
                {
                    linkVM.LinkTappedEvent -= SectionLinkVM_LinkTappedEvent;
                }
            });
            // Replaces the field directly, so no change notification for Questions is raised here.
            _questions = new List<IReportViewModel>();
            _apiReportModel = null;
            
            _currentPitchRatingCalculationState = null;
            _pitchRatingQuestion = null;
            _currentPitchRatingOptionId = 0;
        }

        /// <summary>
        /// Question view models call this through IPitchRatingLoader. It builds the calculation
        /// model from the current answers and passes it to the calculator service. It returns null
        /// for questions that are not pitch rating questions or that list no contributor ids.
        /// </summary>
        public async Task<ICalculatedPitchRating> LoadPitchRating(IReportQuestionModel question)
        {
            if (question?.IsPitchRatingQuestion == true && question.PitchRatingCalculationQuestionsIds?.Any() == true)
            {
                var calculationModel = BuildPitchRatingCalculationModel(Questions, question);
                return await _pitchRatingCalculatorService.GetCalculatedPitchRating(calculationModel);
            }

            return null;
        }

        /// <summary>
        /// Contributors are grouped questions whose QuestionId appears in the pitch rating
        /// question's contributor list. Each contributor id yields one RatingQuestionResponse with
        /// one DayRating per grouped entry, in list order. For example, id 5 with entries answered
        /// A, none and B gives a rating with A's id and value, an empty rating, and one with B's.
        /// </summary>
        private PitchRatingCalculationModel BuildPitchRatingCalculationModel(List<IReportViewModel> allQuestions, IReportQuestionModel question, bool attachPropertyChangeListeners = false)
        {
            // The query is deferred, so it runs once for attaching listeners and again for
            // grouping.
            var contributorVMs = allQuestions
                .Select(q => q as ReportQuestionViewModel)
                .Where(q => q != null)
                .Where(q => q.IsGrouped && question.PitchRatingCalculationQuestionsIds.Contains(q.Question.QuestionId));

            if (attachPropertyChangeListeners)
            {
                foreach (var contributorVM in contributorVMs)
                {
                    if (contributorVM.Answer is ReportAnswerViewModel answer)
                    {
                        answer.PropertyChanged -= PitchRatingContributorQuestion_PropertyChanged;
                        answer.PropertyChanged += PitchRatingContributorQuestion_PropertyChanged;
                    }
                }
            }

            var qResponses = new List<RatingQuestionResponse>();

            foreach (var qGroup in contributorVMs.GroupBy(q => q.Question.QuestionId))
            {
                var groupedQuestion = qGroup.First().Question;
                var ratingResponse = new RatingQuestionResponse
                    {
                        QuestionId = groupedQuestion.QuestionId,
                        Code = groupedQuestion.Code,
                        DayRatings = new List<IDayRating>()
                    };

                var selectedAnswerOptions = qGroup.Select(q =>
                {
                    // An OptionId of 0 or below, or one not among the question's options, counts
                    // as no selection and yields an empty DayRating.
                    if (q.Answer != null && q.Answer.Answer.OptionId > 0)
                    {
                        var selectedOption = q.Question.Options.FirstOrDefault(o => o.OptionId == q.Answer.Answer.OptionId);
                        if (selectedOption != null)
                        {
                            return selectedOption;
                        }
                    }

                    return null;
                }).ToList();

                foreach (var option in selectedAnswerOptions)
                {
                    var rating = new DayRating();
                    if (option != null)
                    {
                        rating.OptionId = option.OptionId;
                        rating.Value = option.Value;
                    }

                    ratingResponse.DayRatings.Add(rating);
                }

                qResponses.Add(ratingResponse);
            }

            // Stale-rating checks compare two of these models with Equals.
            var calculationModel = new PitchRatingCalculationModel
                {MatchId = _matchId, PitchRatingMatrix = qResponses.ToArray()};

            return calculationModel;
        }

        /// <summary>
        /// When the pitch rating option changes, the current contributor answers become the new
        /// snapshot. The recalculation hint is cleared if it is showing; any other load error is
        /// left in place.
        /// </summary>
        private void PitchRatingQuestion_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is ReportAnswerViewModel answer)
            {
                if (e.PropertyName == nameof(ReportAnswerViewModel.OptionId) &&
                    _currentPitchRatingOptionId != answer.Answer.OptionId)
                {
                    _currentPitchRatingOptionId = answer.Answer.OptionId;
                    _currentPitchRatingCalculationState =
                        BuildPitchRatingCalculationModel(Questions, _pitchRatingQuestion.Question);

                    if (_pitchRatingQuestion != null && _pitchRatingQuestion.PitchRatingLoadError == RecalculatePitchRatingHint)
                    {
                        _pitchRatingQuestion.PitchRatingLoadError = null;
                        _pitchRatingQuestion.ShowPitchRatingLoadError = false;
                    }
                }
            }
        }

        /// <summary>
        /// Also acts as a marker: handlers compare PitchRatingLoadError with it so they clear only
        /// the hint they set.
        /// </summary>
        private static string RecalculatePitchRatingHint = "Pitch Rating may need to be recalculated";

        /// <summary>
        /// On a contributor option change, builds a fresh model and compares it with the snapshot.
        /// A difference shows the hint, and a return to the snapshot clears it. Nothing happens
        /// while no snapshot exists or _currentPitchRatingOptionId is 0.
        /// </summary>
        private void PitchRatingContributorQuestion_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is ReportAnswerViewModel answer)
            {
                if (e.PropertyName == nameof(ReportAnswerViewModel.OptionId))
                {
                    if (_pitchRatingQuestion != null && _currentPitchRatingCalculationState != null && _currentPitchRatingOptionId != 0)
                    {
                        var newCalculationState = BuildPitchRatingCalculationModel(Questions, _pitchRatingQuestion.Question);
                        if (!_currentPitchRatingCalculationState.Equals(newCalculationState))
                        {
                            _pitchRatingQuestion.PitchRatingLoadError = RecalculatePitchRatingHint;
                            _pitchRatingQuestion.ShowPitchRatingLoadError = true;
                        }
                        else if (_pitchRatingQuestion.PitchRatingLoadError == RecalculatePitchRatingHint)
                        {
                            _pitchRatingQuestion.PitchRatingLoadError = null;
                            _pitchRatingQuestion.ShowPitchRatingLoadError = false;
                        }
                    }
                }
            }
        }
    }
}
