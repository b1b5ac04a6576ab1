using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Contracts.Enums;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Models.ReportStructure;
using MobileApp.Contracts.Services;
using MobileApp.Helpers;
using MobileApp.Models.Internal;
using MobileApp.Models.ReportStructure;
using MobileApp.ViewModels;
using MobileApp.ViewModels.ReportQuestions;
using MobileApp.Views;
using Xamarin.Forms;
using Xunit;

namespace MatchReport.Tests
{
    /// <summary>
    /// The rules the report jobs rest on: visibility conditions, validation before saving, the
    /// pitch-rating calculation, which questions render and save how, the way back to login, the
    /// refused report and completing a report.
    /// </summary>
    public class RuleTests
    {
        public RuleTests() => TestApp.Start();

        static ElementOptionModel Option(int id, string label, int value = 0) => new ElementOptionModel { OptionId = id, Label = label, Value = value };

        static ReportQuestionViewModel Question(int id, ReportQuestionType type, IReportAnswerModel answer, List<IElementOptionModel> options = null) =>
            new ReportQuestionViewModel(new ReportQuestionModel { QuestionId = id, MobileQuestionType = type, Options = options ?? new List<IElementOptionModel>(), Answer = answer },
                new ReportAnswerViewModel(answer), null);

        // "Minute" is asked only when "Injury?" is answered Yes, and is then required.
        [Theory]
        [InlineData(0, false)]
        [InlineData(1, true)]
        [InlineData(2, false)]
        public void DependentQuestionShowsAndIsRequiredOnlyForItsOption(int chosen, bool visible)
        {
            var parent = new ReportQuestionModel
            {
                NestedQuestions = new List<IReportQuestionPartModel>
                {
                    new ReportQuestionPartModel { Question = "Injury?", LinkingQuestionId = "injury", MobileQuestionType = ReportQuestionType.MultiChoice, Options = new List<IElementOptionModel> { Option(1, "Yes"), Option(2, "No") } },
                    new ReportQuestionPartModel { Question = "Minute", MobileQuestionType = ReportQuestionType.Number, IsRequired = true, VisibilityCondition = new VisibilityConditionModel { QuestionId = "INJURY", OptionId = 1 } }
                }
            };
            var modal = new ModalInputViewModel(new ReportQuestionViewModel(parent, new ReportAnswerViewModel(new ReportAnswerModel()), null), null, isEditMode: false);
            var (injury, minute) = (modal.Questions[0], modal.Questions[1]);
            if (chosen > 0)
                injury.Answer.SetSelectedOption(injury.Question.Options.Single(o => o.OptionId == chosen));

            Assert.Equal(visible, minute.IsQuestionVisible);
            Assert.Equal(!visible, modal.ValidateAnswers(out _));
            Assert.Equal(visible, minute.HighlightInputRequired);
            minute.Answer.TextAnswer = "34";
            Assert.Equal(visible ? "34" : "", modal.GetAnswers()[1].AnswerText);
        }

        // Question 313 (time lost) follows question 113: shown while an entry of 113 says "Other",
        // and its text is cleared once hidden.
        [Fact]
        public void TimeLostQuestionFollowsOtherInQuestion113()
        {
            var q113 = Question(113, ReportQuestionType.ModalInputList, new ReportAnswerModel());
            q113.NestedAnswers = new List<NestedAnswersWrapperModel> { new NestedAnswersWrapperModel { Answers = new List<IReportAnswerPartModel> { new ReportAnswerPartModel { AnswerText = "other" } } } };
            var q313 = Question(313, ReportQuestionType.Text, new ReportAnswerModel { Comments = "5 minutes" });
            q313.VisibilityControlViewModel = q113;

            Assert.True(q313.IsQuestionVisible);
            q113.NestedAnswers[0].Answers[0].AnswerText = "Rain";
            Assert.False(q313.IsQuestionVisible);
            Assert.Equal(string.Empty, q313.AnswerText);
        }

        // Each grouped occurrence of a contributor is one day; an unanswered day is sent blank and a contributor
        // asked once is left out. The rating the server works out from the days becomes the answer.
        [Fact]
        public async Task PitchRatingIsCalculatedFromTheGroupedDays()
        {
            var days = new List<IElementOptionModel> { Option(1, "Good", 3), Option(3, "Poor", 1) };
            var matchVM = new MatchReportViewModel(TestApp.Get<IMatchReportService>(), TestApp.Get<IPitchRatingCalculatorService>()) { MatchId = TestApp.Match("Rovers").MatchId };
            var rating = new ReportQuestionViewModel(new ReportQuestionModel
            {
                QuestionId = 203, IsPitchRatingQuestion = true, PitchRatingCalculationQuestionsIds = new List<int> { 201, 202 },
                Options = new List<IElementOptionModel> { Option(11, "Excellent"), Option(13, "Acceptable"), Option(14, "Unfit for play") }
            }, new ReportAnswerViewModel(new ReportAnswerModel()), null, matchVM);
            var questions = new List<IReportViewModel>
            {
                Question(201, ReportQuestionType.MultiChoice, new ReportAnswerModel { OptionId = 3 }, days),
                Question(201, ReportQuestionType.MultiChoice, new ReportAnswerModel { OptionId = 3 }, days),
                Question(201, ReportQuestionType.MultiChoice, new ReportAnswerModel(), days),
                Question(202, ReportQuestionType.MultiChoice, new ReportAnswerModel { OptionId = 1 }, days),
                rating
            };
            questions.OfType<ReportQuestionViewModel>().Take(3).ToList().ForEach(q => q.IsGrouped = true);
            matchVM.Questions = questions;

            rating.LoadPitchRatingCommand.Execute(null);
            for (var i = 0; i < 500 && rating.IsLoadingPitchRating; i++)
                await Task.Delay(10);

            Assert.Equal(14, rating.Answer.Answer.OptionId);
            Assert.False(rating.ShowPitchRatingLoadError);
        }

        // How each question type renders in the report and when its answer counts as given (only
        // answered questions are saved).
        [Theory]
        [InlineData(ReportQuestionType.Text, "Dry", 0, "text", true)]
        [InlineData(ReportQuestionType.PlayerField, "12", 0, "number", true)]
        [InlineData(ReportQuestionType.OfficialField, "4521", 0, "number", true)]
        [InlineData(ReportQuestionType.MultiChoice, null, 2, "radio", true)]
        [InlineData(ReportQuestionType.MultiChoice, null, 0, "radio", false)]
        [InlineData(ReportQuestionType.ModalInputList, null, 0, "modal", true)]
        [InlineData(ReportQuestionType.Number, "5", 0, "unknown", false)]
        public void QuestionTypesRenderAndSave(ReportQuestionType type, string text, int option, string template, bool answered)
        {
            var vm = Question(1, type, new ReportAnswerModel { Comments = text, OptionId = option }, new List<IElementOptionModel> { Option(1, "Yes"), Option(2, "No") });
            vm.Question.NestedAnswers = new List<List<IReportAnswerPartModel>>();
            if (type == ReportQuestionType.ModalInputList)
                vm.NestedAnswers.Add(new NestedAnswersWrapperModel { Answers = new List<IReportAnswerPartModel>() });
            var templates = new[] { "text", "number", "radio", "modal", "unknown" }.ToDictionary(n => n, n => new DataTemplate(typeof(Label)));
            var selector = new ReportListingDataTemplateSelector
            {
                TextInputTemplate = templates["text"], NumberInputTemplate = templates["number"], MultichoiceRadioTemplate = templates["radio"],
                ModalListInputTemplate = templates["modal"], UnknownTypeTemplate = templates["unknown"]
            };

            Assert.Same(templates[template], selector.SelectTemplate(vm, null));
            Assert.Equal(answered, vm.HasAnswer());
        }

        // A refused token sends the user back to login, except where the caller suppresses it
        // (the landing page opened right after login).
        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public async Task UnauthorizedReplySendsUserToLogin(bool suppress, bool sent)
        {
            TestApp.Start(signedIn: false);
            var received = false;
            var recipient = new object();
            AppMessages.UserUnauthorizedMessage.Register(recipient, m => received = true);

            await Assert.ThrowsAsync<UnauthorizedException>(() => TestApp.Get<IMatchReportsService>().GetReportOverdueMatches(suppress));
            AppMessages.UserUnauthorizedMessage.Unregister(recipient);

            Assert.Equal(sent, received);
        }

        // The server refuses the report of a match not yet played; the page says so and shows nothing.
        [Fact]
        public async Task ForbiddenReportSaysSo()
        {
            var vm = new MatchReportViewModel(TestApp.Get<IMatchReportService>(), TestApp.Get<IPitchRatingCalculatorService>())
            {
                MatchId = (await TestApp.Get<IMatchReportsService>().GetFixtures()).First().MatchId
            };

            await vm.LoadDataAsync();

            Assert.Equal("Sorry, you don't have permission to access this report.", Assert.Single(TestApp.Dialogs.Messages));
            Assert.Empty(vm.Questions);
        }

        // A PDF at another address ending in the same file name is not shown as the one downloaded before it: this one
        // the server lacks, so its page says so (the pages as on the platform, which shows their alerts).
        [Fact]
        public void PdfOfAnotherPathWithTheSameFileNameIsNotTheFirstOne()
        {
            var api = Environment.GetEnvironmentVariable("MATCHREPORT_API_BASE_URL");
            PdfPage first = null, second = null;
            string alert = null;
            MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.AlertArguments>(this, Page.AlertSignalName, (page, a) => { alert = a.Message; a.SetResult(true); });
            try
            {
                FormsDevice.Device.Run(async () =>
                {
                    first = new PdfPage(new Uri(api + "documents/pitch-rating-guide.pdf")) { IsPlatformEnabled = true };
                    for (var i = 0; i < 250 && !(first.Content is NV.Xamarin.Forms.Controls.PdfView) && alert == null; i++)
                        await Task.Delay(20);
                    second = new PdfPage(new Uri(api + "archive/pitch-rating-guide.pdf")) { IsPlatformEnabled = true };
                    for (var i = 0; i < 250 && !(second.Content is NV.Xamarin.Forms.Controls.PdfView) && alert == null; i++)
                        await Task.Delay(20);
                });
            }
            finally
            {
                MessagingCenter.Unsubscribe<Page, Xamarin.Forms.Internals.AlertArguments>(this, Page.AlertSignalName);
            }

            Assert.IsType<NV.Xamarin.Forms.Controls.PdfView>(first.Content);
            Assert.IsNotType<NV.Xamarin.Forms.Controls.PdfView>(second.Content);
            Assert.Contains("404", alert);
        }

        // A number cleared from its field is saved cleared, not kept.
        [Fact]
        public void ClearedNumberIsSavedCleared()
        {
            TestApp.Screen("tap Rovers v United", "type 11 10", "tap Save", "tap Rovers v United", "type 11", "tap Save");

            Assert.Contains("11.   [] = \n", TestApp.Screen("tap Rovers v United").Last());
        }

        // A reload that fails says so and stops the refresh indicator.
        [Fact]
        public async Task FailedReloadStopsRefreshing()
        {
            var vm = new MatchReportViewModel(TestApp.Get<IMatchReportService>(), TestApp.Get<IPitchRatingCalculatorService>()) { MatchId = TestApp.Match("Rovers").MatchId, IsLoaded = true };
            var api = Environment.GetEnvironmentVariable("MATCHREPORT_API_BASE_URL");
            Environment.SetEnvironmentVariable("MATCHREPORT_API_BASE_URL", "http://127.0.0.1:1/");
            try
            {
                await vm.LoadDataAsync();
            }
            finally
            {
                Environment.SetEnvironmentVariable("MATCHREPORT_API_BASE_URL", api);
            }

            Assert.Equal("Sorry, there was a problem loading the Match Report.", Assert.Single(TestApp.Dialogs.Messages));
            Assert.False(vm.IsRefreshing);
        }

        // Completing is refused while a required question is unanswered (the answers are kept); once they are
        // answered the report is submitted and moves to the archive.
        [Fact]
        public void CompletingAReportNeedsItsRequiredAnswers()
        {
            var screens = TestApp.Screen("tap Submit Match Report", "tap Match Observation", "tap Complete Report",
                "type 9 Sunny", "tap 15", "tap 25", "tap Calculate Rating", "tap Complete Report", "tap menu", "tap Match Reports Archive");

            Assert.Equal("Your answers are saved. Please answer before completing: Weather and ground conditions, Crowd behaviour, Pitch rating.",
                Assert.Single(TestApp.Dialogs.Messages));
            Assert.Contains("[done] Report completed", screens[8]);
            Assert.Contains("- City v Town", screens.Last());
        }
    }
}
