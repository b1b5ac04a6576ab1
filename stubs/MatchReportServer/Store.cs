// The match-report stand-in's data, in memory: one official, matches around today with one report each, the
// form of the match observation report (a section of each question type the app renders, a pitch section whose
// day ratings give the pitch rating), the answers saved and the reports submitted.
using MobileApp.Contracts.Enums;

namespace MatchReportServer;

public record Official(string Login, string Password, string FirstName, string LastName, string Email);

public record Option(int OptionId, string Label, int Value = 0);

public record VisibilityCondition(string QuestionId, int OptionId);

public record QuestionPart(int Index, string Question, ReportQuestionType MobileQuestionType, bool IsRequired, Option[] Options,
    Guid QuestionPartId, string LinkingQuestionId, VisibilityCondition VisibilityCondition = null);

/// <summary>A question of the form; grouped questions share a QuestionId and differ by UniqueId (one per day).</summary>
public record Question(int QuestionId, string UniqueId, string Text, ReportQuestionType Type, Option[] Options, bool IsRequired = false,
    string DuplicateLabel = null, QuestionPart[] Nested = null, int[] RatedFrom = null, string Description = null, (string Label, string Path)? InfoLink = null);

public record Section(int SectionId, string Name, int Order, Question[] Questions, (string Label, string Page)? ReportLink = null);

public class AnswerPart
{
    public string AnswerText { get; set; }
    public int OptionId { get; set; }
    public int Index { get; set; }
    public Guid? QuestionPartId { get; set; }
}

public class Answer
{
    public int QuestionId { get; set; }
    public string UniqueId { get; set; }
    public int OptionId { get; set; }
    public string Comments { get; set; }
    public List<List<AnswerPart>> AnswerParts { get; set; }
}

public class Report
{
    public int ReportId { get; init; }
    public string TypeId { get; init; } = "match_observation";
    public string Name { get; init; } = "Match Observation";
    public string UniqueId { get; init; }
    public Dictionary<string, Answer> Answers { get; } = new();
    public DateTime? Submitted { get; set; }
}

public class Match
{
    public Guid Id { get; init; } = Guid.NewGuid();
    public string Team1 { get; init; }
    public string Team2 { get; init; }
    public DateTime Start { get; init; }
    public DateTime End => Start.AddHours(2);
    public Report Report { get; init; }
}

public class Store
{
    /// <summary>A report not submitted this long after its match ended is overdue.</summary>
    public static readonly TimeSpan DueWithin = TimeSpan.FromDays(3);

    public Official Official { get; } = new("jsmith", "Whistle#2024", "Jordan", "Smith", "jordan.smith@example.org");
    /// <summary>
    /// Each issued token maps to the official's login. Nothing in this server removes one, so a
    /// token stays valid until the process stops, and a restart invalidates every token given out.
    /// </summary>
    public Dictionary<string, string> Tokens { get; } = new();
    public List<Match> Matches { get; } = new();

    static readonly Option[] DayRatings = { new(1, "Good", 3), new(2, "Fair", 2), new(3, "Poor", 1) };

    /// <summary>The pitch rating options; a rating is the best one whose Value the mean day rating reaches.</summary>
    public static readonly Option[] PitchRatings = { new(11, "Excellent", 275), new(12, "Good", 225), new(13, "Acceptable", 150), new(14, "Unfit for play", 0) };

    public static readonly Section[] Form =
    {
        new(1, "Match details", 1, new Question[]
        {
            new(101, "101", "Weather and ground conditions", ReportQuestionType.TextField, Array.Empty<Option>(), true,
                Description: "Wind, rain, temperature and anything that affected play.", InfoLink: ("Reporting guidance", "guidance/101")),
            new(102, "102", "Shirt number of the player of the match", ReportQuestionType.PlayerField, Array.Empty<Option>()),
            new(103, "103", "Fourth official's registration number", ReportQuestionType.OfficialField, Array.Empty<Option>()),
            new(104, "104", "Crowd behaviour", ReportQuestionType.MultiChoice, new Option[] { new(1, "Good"), new(2, "Fair"), new(3, "Poor") }, true),
            new(105, "105", "Kick-off", ReportQuestionType.MultiChoice,
                new Option[] { new(1, "On time"), new(2, "Up to 5 minutes late"), new(3, "6 to 15 minutes late"), new(4, "Over 15 minutes late"), new(5, "Postponed") }),
            new(106, "106", "Incidents", ReportQuestionType.ModalListInput, Array.Empty<Option>(), Nested: new QuestionPart[]
            {
                new(0, "Player's shirt number", ReportQuestionType.PlayerField, true, Array.Empty<Option>(), Guid.Parse("9d1c0a6e-0000-4000-8000-000000000106"), "player"),
                new(1, "Kind", ReportQuestionType.MultiChoice, true, new Option[] { new(1, "Caution"), new(2, "Sending-off"), new(3, "Injury"), new(4, "Other") },
                    Guid.Parse("9d1c0a6e-0001-4000-8000-000000000106"), "kind"),
                new(2, "Describe the incident", ReportQuestionType.TextField, true, Array.Empty<Option>(), Guid.Parse("9d1c0a6e-0002-4000-8000-000000000106"), "details", new("kind", 4)),
                new(3, "Position", ReportQuestionType.FullscreenPicker, false,
                    new Option[] { new(1, "Goalkeeper"), new(2, "Defender"), new(3, "Midfielder"), new(4, "Forward"), new(5, "Substitute") },
                    Guid.Parse("9d1c0a6e-0003-4000-8000-000000000106"), "position")
            })
        }),
        new(2, "Pitch", 2, new Question[]
        {
            new(201, "201-1", "Surface", ReportQuestionType.MultiChoice, DayRatings, DuplicateLabel: "Matchday -1"),
            new(201, "201-2", "Surface", ReportQuestionType.MultiChoice, DayRatings, DuplicateLabel: "Matchday"),
            new(202, "202-1", "Line markings", ReportQuestionType.MultiChoice, DayRatings, DuplicateLabel: "Matchday -1"),
            new(202, "202-2", "Line markings", ReportQuestionType.MultiChoice, DayRatings, DuplicateLabel: "Matchday"),
            new(203, "203", "Pitch rating", ReportQuestionType.MultiChoice, PitchRatings, true, RatedFrom: new[] { 201, 202 },
                InfoLink: ("Pitch rating guide (PDF)", "documents/pitch-rating-guide.pdf"))
        }, ("Pitch section on the reporting site", "pitch"))
    };

    public static IEnumerable<Question> Questions => Form.SelectMany(s => s.Questions);

    public Store()
    {
        var today = DateTime.Today;
        var id = 7000;
        Match Add(string team1, string team2, DateTime start)
        {
            var match = new Match { Team1 = team1, Team2 = team2, Start = start, Report = new Report { ReportId = ++id, UniqueId = "obs-" + id } };
            Matches.Add(match);
            return match;
        }

        Add("Rovers", "United", today.AddDays(-6).AddHours(15));
        Add("City", "Town", today.AddDays(-1).AddHours(19).AddMinutes(45));
        var archived = Add("Athletic", "Wanderers", today.AddDays(-20).AddHours(15));
        Add("Harbour", "Valley", today.AddDays(3).AddHours(14).AddMinutes(30));
        Add("County", "Albion", today.AddDays(10));

        // The archived match's report was filled in and submitted in an earlier session.
        Save(archived.Report, new[]
        {
            new Answer { QuestionId = 101, UniqueId = "101", Comments = "Dry, light wind" },
            new Answer { QuestionId = 104, UniqueId = "104", OptionId = 1 },
            new Answer { QuestionId = 203, UniqueId = "203", OptionId = 12 }
        });
        archived.Report.Submitted = archived.End.AddDays(1);
    }

    public string Login(string username, string password)
    {
        if (!string.Equals(username, Official.Login, StringComparison.OrdinalIgnoreCase) || password != Official.Password)
            return null;
        var token = Convert.ToBase64String(System.Security.Cryptography.RandomNumberGenerator.GetBytes(24));
        Tokens[token] = Official.Login;
        return token;
    }

    public Match Find(Guid id) => Matches.FirstOrDefault(m => m.Id == id);

    public ReportStatus Status(Match match)
    {
        var report = match.Report;
        if (report.Submitted != null) return ReportStatus.Complete;
        if (match.Start > DateTime.Now) return ReportStatus.NotRequired;
        if (match.End + DueWithin < DateTime.Now) return ReportStatus.Overdue;
        return report.Answers.Count > 0 ? ReportStatus.Started : ReportStatus.Unstarted;
    }

    public IEnumerable<Match> Played(bool completed) => Matches
        .Where(m => m.Start <= DateTime.Now && (Status(m) == ReportStatus.Complete) == completed)
        .OrderByDescending(m => m.Start);

    public IEnumerable<Match> Fixtures() => Matches.Where(m => m.Start > DateTime.Now).OrderBy(m => m.Start);

    public IEnumerable<Match> Overdue() => Matches.Where(m => Status(m) == ReportStatus.Overdue).OrderBy(m => m.Start);

    /// <summary>
    /// Stores the answers given (by the question's UniqueId); an answer with no option, text or entries removes the
    /// earlier one. Returns the first fault found: a question the form does not hold, an option it does not offer.
    /// </summary>
    public string Save(Report report, IEnumerable<Answer> answers)
    {
        var given = answers.ToList();
        foreach (var answer in given)
        {
            var question = Questions.FirstOrDefault(q => q.UniqueId == (answer.UniqueId ?? answer.QuestionId.ToString()));
            if (question == null || question.QuestionId != answer.QuestionId)
                return $"The report has no question {answer.QuestionId} ({answer.UniqueId}).";
            if (answer.OptionId != 0 && question.Options.All(o => o.OptionId != answer.OptionId))
                return $"\"{question.Text}\" has no option {answer.OptionId}.";
        }
        foreach (var answer in given)
        {
            var key = answer.UniqueId ?? answer.QuestionId.ToString();
            var parts = answer.AnswerParts?.Where(p => p.Any(a => !string.IsNullOrWhiteSpace(a.AnswerText))).ToList();
            if (answer.OptionId == 0 && string.IsNullOrWhiteSpace(answer.Comments) && parts?.Any() != true)
                report.Answers.Remove(key);
            else
                report.Answers[key] = new Answer { QuestionId = answer.QuestionId, UniqueId = key, OptionId = answer.OptionId, Comments = answer.Comments, AnswerParts = parts };
        }
        return null;
    }

    /// <summary>The required questions the report leaves unanswered.</summary>
    public IEnumerable<Question> Missing(Report report) => Questions.Where(q => q.IsRequired && !report.Answers.ContainsKey(q.UniqueId));

    /// <summary>
    /// The pitch rating from the day ratings given for the rating question's contributors: the mean value of the
    /// rated days (the form's values of the options chosen), then the best rating that mean reaches. Null when no
    /// day is rated; an option or question the form does not hold is an error.
    /// </summary>
    public static Option PitchRating(IEnumerable<(int QuestionId, int OptionId)> days)
    {
        var values = new List<int>();
        foreach (var (questionId, optionId) in days.Where(d => d.OptionId != 0))
        {
            var question = Questions.FirstOrDefault(q => q.QuestionId == questionId && Questions.Any(r => r.RatedFrom?.Contains(questionId) == true))
                ?? throw new ArgumentException($"Question {questionId} does not count towards the pitch rating.");
            values.Add((question.Options.FirstOrDefault(o => o.OptionId == optionId)
                ?? throw new ArgumentException($"\"{question.Text}\" has no option {optionId}.")).Value);
        }
        if (values.Count == 0)
            return null;
        var mean = values.Average() * 100;
        return PitchRatings.First(r => mean >= r.Value);
    }
}
