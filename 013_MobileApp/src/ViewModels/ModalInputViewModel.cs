/*
 * Builds the form shown in a modal for a question with nested questions, creating one small-mode
 * child question view model per nested question. Each child is prefilled from existing answers by
 * position. A second pass wires conditional visibility between children. ValidateAnswers flags
 * empty required fields, and GetAnswers turns the children back into answer parts.
 */
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Models.ReportStructure;
using MobileApp.Models.Internal;
using MobileApp.Models.ReportStructure;
using MobileApp.ViewModels.Base;
using MobileApp.ViewModels.ReportQuestions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileApp.ViewModels
{
    public class ModalInputViewModel : AppViewModelBase
    {
        public NestedAnswersWrapperModel AnswersModel { get; set; }
        public ModalInputViewModel(ReportQuestionViewModel question, NestedAnswersWrapperModel answers, bool isEditMode)
        {
            ParentQuestion = question;
            AnswersModel = answers;
            // Edit mode needs both existing answers and isEditMode. It changes the button text to
            // "Update".
            EditMode = (answers?.Answers?.Any() == true) && isEditMode;
            var questions = new List<ReportQuestionViewModel>();
            var conditionalVisibilityQuestions = new List<(IReportQuestionPartModel model, ReportQuestionViewModel vm)>();
            var allQuestions = new List<(IReportQuestionPartModel model, ReportQuestionViewModel vm)>();
            var index = 0;
            foreach (var nestedQuestion in ParentQuestion.Question.NestedQuestions)
            {
                var questionModel = new ReportQuestionModel
                {
                    Question = nestedQuestion.Question,
                    Options = nestedQuestion.Options,
                    HighestValueLabel = nestedQuestion.HighestValueLabel,
                    LowestValueLabel = nestedQuestion.LowestValueLabel,
                    MobileQuestionType = nestedQuestion.MobileQuestionType,
                    IsRequired = nestedQuestion.IsRequired
                };
                questionModel.UniqueId = nestedQuestion.QuestionPartId?.ToString();
                var answerModel = new ReportAnswerModel();
                // Answers are paired with questions by index, so the stored answer list must
                // follow the order of NestedQuestions. Missing trailing answers leave empty answer
                // models.
                if (answers != null && answers.Answers != null && index < answers.Answers.Count)
                {
                    var answer = answers.Answers[index];
                    answerModel.Comments = answer.AnswerText;
                    answerModel.OptionId = answer.OptionId;
                }

                var vm = new ReportQuestionViewModel(questionModel,
                    new ComplexQuestionAnswerViewModel(answerModel),
                    question.StructureModel)
                { DisplayModeSmall = true };

                // Children with a condition are only queued here. The link can't be made yet
                // because the controlling question may come later in the list.
                if (!string.IsNullOrWhiteSpace(nestedQuestion.VisibilityCondition?.QuestionId))
                {
                    conditionalVisibilityQuestions.Add((nestedQuestion, vm));
                    vm.VisibilityCondition = nestedQuestion.VisibilityCondition;
                }

                allQuestions.Add((nestedQuestion, vm));
                questions.Add(vm);
                index++;
            }
            foreach ((IReportQuestionPartModel model, ReportQuestionViewModel vm) in conditionalVisibilityQuestions)
            {
                if (!string.IsNullOrWhiteSpace(model.VisibilityCondition?.QuestionId))
                {
                    // FirstOrDefault on a tuple list returns a tuple of nulls when nothing
                    // matches, which is why both members are checked next.
                    var parent = allQuestions.FirstOrDefault(qp => qp.model.LinkingQuestionId.Equals(model.VisibilityCondition.QuestionId, StringComparison.OrdinalIgnoreCase));
                    if (parent.model != null && parent.vm != null)
                    {
                        // A link is made only for a positive OptionId that exists among the
                        // parent's options. Otherwise the child keeps its VisibilityCondition but
                        // has no controlling view model.
                        if (model.VisibilityCondition.OptionId > 0)
                        {
                            if (parent.model.Options.Any(o => o.OptionId == model.VisibilityCondition.OptionId))
                            {
                                vm.VisibilityControlViewModel = parent.vm;
                                // The parent holds a single controlled child, so when several
                                // children depend on one parent, the last one processed is the one
                                // kept.
                                parent.vm.OptionsControlledViewModel = vm;
                            }
                        }
                    }
                }
            }
            Questions = questions;
        }


        public String SaveButtonText => EditMode ? "Update" : "Submit";
        public bool EditMode { get; set; }
        public ReportQuestionViewModel ParentQuestion { get; private set; }
        public List<ReportQuestionViewModel> Questions { get; private set; }

        public List<IReportAnswerPartModel> GetAnswers()
        {
            var answers = Questions.Select(q =>
            {
                var qa = q.Answer.Answer;
                Guid? questionId = null;
                if (!string.IsNullOrWhiteSpace(q.Question?.UniqueId) && Guid.TryParse(q.Question.UniqueId, out Guid qid))
                    questionId = qid;
                // Hidden questions submit empty text but keep their OptionId. The question id is
                // set only when UniqueId parses as a Guid; otherwise it stays null.
                return new ReportAnswerPartModel
                {
                    AnswerText = q.IsQuestionVisible ? qa.Comments : string.Empty,
                    OptionId = qa.OptionId,
                    QuestionPartId = questionId
                };
            }).Cast<IReportAnswerPartModel>().ToList();

            return answers;
        }

        public bool ValidateAnswers(out bool scrollToEnd)
        {
            // The Where is deferred and sets HighlightInputRequired as a side effect. The flags
            // are therefore updated each time Any, Count or FirstOrDefault below enumerates
            // invalid.
            var invalid = Questions.Where(q =>
            {
                var qa = q.Answer.Answer;
                // A question fails only when it is required, visible and has blank Comments.
                var errored = q.Question.IsRequired == true && q.IsQuestionVisible && string.IsNullOrWhiteSpace(qa.Comments);
                q.HighlightInputRequired = errored;
                return errored;
            });
            var validated = !invalid.Any() || invalid.Count() == Questions.Count();
            // Asks the view to scroll to the end when the first failing question is the last one,
            // for example three questions where only the third is blank.
            scrollToEnd = !validated && invalid.FirstOrDefault().Equals(Questions.LastOrDefault());
            return validated;
        }
    }
}
