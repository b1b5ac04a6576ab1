using System;
using Newtonsoft.Json;

namespace MatchReport.Tests
{
    /// <summary>
    /// A report as the API sends it: one part, one section with a multichoice, a text question
    /// already answered and a modal-list question with one entry.
    /// </summary>
    static class Report
    {
        public static string Json => JsonConvert.SerializeObject(new
        {
            ReportName = "Match Observation",
            Match = new { MatchId = Guid.Empty, Team1Name = "Rovers", Team2Name = "United", ReportStatus = 2 },
            ReportParts = new[]
            {
                new
                {
                    Name = "Observation", ReportType = "match_observation", ReportId = 7, ReportUniqueId = "r-7",
                    ReportSections = new object[]
                    {
                        new
                        {
                            SectionId = 1, SectionName = "Pitch", Order = 1,
                            Questions = new object[]
                            {
                                new { QuestionId = 10, Question = "Surface", MobileQuestionType = 3, Options = new[] { new { OptionId = 1, Label = "Good" }, new { OptionId = 2, Label = "Poor" } } },
                                new { QuestionId = 11, Question = "Notes", MobileQuestionType = 1, Answer = new { QuestionId = 11, ReportId = 7, Comments = "Dry" } },
                                new
                                {
                                    QuestionId = 12, Question = "Incidents", MobileQuestionType = 4,
                                    NestedQuestions = new[] { new { Index = 0, Question = "Minute", MobileQuestionType = 2, QuestionPartId = Guid.NewGuid() } },
                                    NestedAnswers = new[] { new[] { new { AnswerText = "12", Index = 0 } } }
                                }
                            }
                        }
                    }
                }
            }
        });
    }
}
