// Stand-in for the school e-diary's back end: one small school held in memory. Its year, timetable and records are
// made when the server starts, around that day: quarter 1 ended two weeks ago (with its quarter marks), then a week of
// holidays, quarter 2 began last Monday; lessons, marks, absences, turnstile passes and canteen charges run up to today.
// A parent login (ivanova / parol) holds two pupils in two classes; the elder pupil has a login of his own (petr / petr2015).
using System.Security.Cryptography;
using System.Text;

namespace SchoolServer;

public class School
{
    public const int InstituteId = 100;
    public const string SchoolTitle = "МБОУ Средняя школа № 1";

    public DateTime Today { get; } = DateTime.Today;
    public List<Logins> Logins { get; } = new();
    public List<User> Pupils { get; } = new();
    public Dictionary<int, string> Classes { get; } = new() { [10] = "5 А", [11] = "2 Б" };
    public List<Period> Periods { get; } = new();
    public List<Discipline> Disciplines { get; } = new();
    public List<InstituteToDiscipline> InstituteToDisciplines { get; } = new();
    public List<Bell> Bells { get; } = new();
    public List<Room> Rooms { get; } = new() { new(1, "204"), new(2, "105"), new(3, "Спортзал") };
    public List<Teacher> Teachers { get; } = new();
    public List<DayType> DayTypes { get; } = new() { new(1, "Holiday", "Каникулы"), new(2, "DayOff", "Выходной"), new(3, "Celebration", "Праздничный день") };
    public List<MarkTypeValue> MarkTypeValues { get; } = Enumerable.Range(1, 5).Select(i => new MarkTypeValue(i, i.ToString())).ToList();
    public List<MarkResultType> MarkResultTypes { get; } = new() { new(1, "Quarter", "Четвертная"), new(2, "Year", "Годовая") };
    public List<Lesson> Lessons { get; } = new();
    public List<Schedule> Schedules { get; } = new();
    public List<ScheduleToWeek> ScheduleToWeeks { get; } = new();
    public List<Calendar> Calendars { get; } = new();
    public List<MarkValue> Marks { get; } = new();
    public List<MarkResult> MarkResults { get; } = new();
    public List<Presence> Presences { get; } = new();
    public List<Skud> Passes { get; } = new();
    public List<Bill> Bills { get; } = new();
    public List<FoodTransaction> FoodTransactions { get; } = new();
    public List<BillReplenishment> Replenishments { get; } = new();
    public List<KshpHash> PaymentKeys { get; } = new();
    public List<Card> Cards { get; } = new();
    public List<Subscribe> Subscriptions { get; } = new();
    public List<News> News { get; } = new();
    public List<Chat> Chats { get; } = new();
    public List<CMessage> Messages { get; } = new();
    public List<UserFiles> UserFiles { get; } = new();
    public List<TeacherFiles> TeacherFiles { get; } = new();
    /// <summary>Events not yet fetched, per login.</summary>
    public Dictionary<int, List<Push>> Pushes { get; } = new();
    /// <summary>Pages the app reported opening (app.log.add).</summary>
    public List<string> UsageLog { get; } = new();

    // Records (marks, passes, charges, messages …) take their ids from one sequence, as rows of one journal.
    int nextId = 100000;
    int NextId() => ++nextId;

    // Class teacher and the teacher of each subject, per class.
    readonly Dictionary<int, int> classTeacher = new() { [10] = 52, [11] = 54 };
    readonly Dictionary<(int cls, int discipline), int> teacherOf = new();

    public School()
    {
        string[] subjects = { "Математика", "Русский язык", "Литература", "Английский язык", "История", "Физическая культура", "Окружающий мир" };
        for (int i = 0; i < subjects.Length; i++)
        {
            Disciplines.Add(new(i + 1, subjects[i]));
            InstituteToDisciplines.Add(new(31 + i, InstituteId, i + 1, true));
        }
        TimeSpan[] starts = { new(8, 30, 0), new(9, 25, 0), new(10, 30, 0), new(11, 35, 0), new(12, 30, 0) };
        for (int i = 0; i < starts.Length; i++)
            Bells.Add(new(i + 1, $"{i + 1} урок", starts[i], starts[i].Add(TimeSpan.FromMinutes(45))));
        Teachers.AddRange(new Teacher[] { new(51, "Смирнова Ольга Ивановна"), new(52, "Кузнецова Елена Павловна"), new(53, "Попов Андрей Викторович"),
            new(54, "Соколова Ирина Николаевна"), new(55, "Морозов Денис Олегович"), new(56, "Волков Сергей Петрович") });
        foreach (var (d, t) in new[] { (1, 51), (2, 52), (3, 52), (4, 53), (5, 55), (6, 56) }) teacherOf[(10, d)] = t;
        foreach (var (d, t) in new[] { (1, 54), (2, 54), (3, 54), (4, 53), (6, 56), (7, 54) }) teacherOf[(11, d)] = t;

        Pupils.AddRange(new User[] {
            new() { Id = 1, Surname = "Иванов", FirstName = "Пётр", Patronumic = "Сергеевич", DepartmentId = 10 },
            new() { Id = 2, Surname = "Иванова", FirstName = "Анна", Patronumic = "Сергеевна", DepartmentId = 11 },
            new() { Id = 3, Surname = "Петрова", FirstName = "Дарья", Patronumic = "Андреевна", DepartmentId = 10 },
            new() { Id = 4, Surname = "Сидоров", FirstName = "Илья", Patronumic = "Олегович", DepartmentId = 10 },
            new() { Id = 5, Surname = "Фёдорова", FirstName = "Мария", Patronumic = "Игоревна", DepartmentId = 10 },
            new() { Id = 6, Surname = "Орлов", FirstName = "Максим", Patronumic = "Денисович", DepartmentId = 11 },
            new() { Id = 7, Surname = "Лебедева", FirstName = "Софья", Patronumic = "Артёмовна", DepartmentId = 11 } });
        Logins.Add(new() { Id = 1, Login = "ivanova", Password = "parol", Type = 1, Email = "ivanova@example.org", FIO = "Иванова Мария Петровна", Pupils = { 1, 2 } });
        Logins.Add(new() { Id = 2, Login = "petr", Password = "petr2015", Type = 0, Email = "petr@example.org", FIO = "Иванов Пётр Сергеевич", Pupils = { 1 } });

        MakeYear();
        MakeRecords();
        MakeAccounts();
        MakeNewsChatsAndFiles();
    }

    static DateTime Monday(DateTime day) => day.Date.AddDays(-(((int)day.DayOfWeek + 6) % 7));

    /// <summary>Two quarters of eight weeks with a week of holidays between, the timetable of both classes and their lessons up to this Sunday.</summary>
    void MakeYear()
    {
        var monday = Monday(Today);
        var quarters = new[] { (start: monday.AddDays(-70), title: "1"), (start: monday.AddDays(-7), title: "2") };
        // The subjects of each school day (DayOrder 1-5), one per bell.
        var timetable = new Dictionary<int, int[][]>
        {
            [10] = new[] { new[] { 1, 2, 4, 6 }, new[] { 2, 1, 3 }, new[] { 1, 4, 5, 2 }, new[] { 2, 1, 3 }, new[] { 1, 5, 6 } },
            [11] = new[] { new[] { 2, 1, 7 }, new[] { 1, 2, 6 }, new[] { 2, 1, 3 }, new[] { 1, 7, 2 }, new[] { 3, 1, 6 } },
        };
        int periodId = 0, scheduleId = 0, weekId = 0;
        var held = new List<Lesson>();
        foreach (var cls in Classes.Keys)
        {
            foreach (var quarter in quarters)
            {
                var period = new Period { Id = ++periodId, DepartmentId = cls, Title = quarter.title + " четверть", ShortTitle = quarter.title, StartDate = quarter.start, EndDate = quarter.start.AddDays(55), EducationPeriodTypeKeyword = "Quarter" };
                Periods.Add(period);
                for (int day = 1; day <= 5; day++)
                    for (int bell = 1; bell <= timetable[cls][day - 1].Length; bell++)
                    {
                        int discipline = timetable[cls][day - 1][bell - 1];
                        var slot = new Schedule { Id = ++scheduleId, DepartmentId = cls, InstituteToDisciplineId = 30 + discipline, BellId = bell, RoomId = discipline == 6 ? 3 : cls == 10 ? 1 : 2, TeacherId = teacherOf[(cls, discipline)], PeriodId = period.Id, DayOrder = day };
                        Schedules.Add(slot);
                        for (int week = 1; week <= 8; week++)
                        {
                            ScheduleToWeeks.Add(new(++weekId, slot.Id, week, slot.InstituteToDisciplineId, true));
                            var date = period.StartDate.AddDays((week - 1) * 7 + day - 1);
                            if (date <= monday.AddDays(6))
                                held.Add(new Lesson { DepartmentId = cls, DisciplineId = discipline, TeacherId = slot.TeacherId, BellId = bell, PeriodId = period.Id, DateTime = date });
                        }
                    }
            }
        }
        // Lessons are numbered in the order they are held; mathematics and literature homework is handed in as a file.
        foreach (var lesson in held.OrderBy(l => l.DateTime).ThenBy(l => l.DepartmentId).ThenBy(l => l.BellId))
        {
            int n = Lessons.Count(l => l.DepartmentId == lesson.DepartmentId && l.DisciplineId == lesson.DisciplineId) + 1;
            lesson.Id = 1001 + Lessons.Count;
            lesson.Theme = $"{Disciplines[lesson.DisciplineId - 1].Title}: урок {n}";
            lesson.HomeWork = lesson.DisciplineId == 6 ? "" : HomeWork(lesson.DisciplineId, n);
            lesson.IsLoadHomework = lesson.DisciplineId == 1 || lesson.DisciplineId == 3;
            Lessons.Add(lesson);
        }
        for (var day = quarters[0].start.AddDays(56); day < quarters[1].start; day = day.AddDays(1))
            Calendars.Add(new(Calendars.Count + 1, InstituteId, null, day, "Holiday"));
    }

    static string HomeWork(int discipline, int n) => discipline switch
    {
        1 => $"№ {n * 3}–{n * 3 + 2}, с. {10 + n}",
        2 => $"Упр. {100 + n * 2}",
        4 => $"Unit {1 + n / 4}, ex. {n % 4 + 1}",
        _ => $"§ {n}, вопросы 1–3",
    };

    /// <summary>Marks and absences of every pupil for the lessons before today, quarter marks of quarter 1, turnstile passes of the last two weeks.</summary>
    void MakeRecords()
    {
        var random = new Random(2024);
        var now = DateTime.Now;
        foreach (var lesson in Lessons.Where(l => l.DateTime < Today).OrderBy(l => l.DateTime).ThenBy(l => l.BellId))
            foreach (var pupil in Pupils.Where(p => p.DepartmentId == lesson.DepartmentId))
            {
                if (random.Next(100) < 3)
                    Presences.Add(new(NextId(), pupil.Id, lesson.Id, lesson.DisciplineId, lesson.DateTime, random.Next(3) == 0 ? "Б" : "Н"));
                else if (lesson.DisciplineId != 6 && random.Next(100) < 35)
                    Marks.Add(new(NextId(), pupil.Id, lesson.Id, lesson.TeacherId, pupil.Id % 3 == 1 ? 3 + random.Next(3) : 2 + random.Next(4), true, lesson.DateTime.AddHours(15)));
            }
        var first = Periods.Where(p => p.ShortTitle == "1");
        foreach (var pupil in Pupils)
            foreach (var group in Marks.Where(m => m.UserId == pupil.Id).Select(m => (mark: m, lesson: Lessons.First(l => l.Id == m.LessonId)))
                         .Where(x => first.Any(p => p.Id == x.lesson.PeriodId)).GroupBy(x => (x.lesson.DisciplineId, x.lesson.PeriodId)))
                MarkResults.Add(new(NextId(), pupil.Id, 30 + group.Key.DisciplineId, group.Key.PeriodId, (int)Math.Round(group.Average(x => x.mark.MarkTypeValueId), MidpointRounding.AwayFromZero),
                    "Quarter", true, first.First().EndDate));
        foreach (var pupil in Pupils.Where(p => p.Id <= 2))
            foreach (var day in Lessons.Where(l => l.DepartmentId == pupil.DepartmentId && l.DateTime >= Today.AddDays(-14) && l.DateTime <= Today).GroupBy(l => l.DateTime).OrderBy(g => g.Key))
            {
                var entrance = day.Key.AddHours(8).AddMinutes(5 + random.Next(20));
                var exit = day.Key.Add(Bells[day.Max(l => l.BellId) - 1].EndTime).AddMinutes(5 + random.Next(25));
                if (entrance <= now) Passes.Add(new(NextId(), pupil.Id, entrance, "Entrance"));
                if (exit <= now) Passes.Add(new(NextId(), pupil.Id, exit, "Exit"));
            }
    }

    /// <summary>The canteen: a buffet and a dining-room bill and a card per pupil with a login, topped up two weeks ago, charged every school day since.</summary>
    void MakeAccounts()
    {
        var random = new Random(7);
        foreach (var pupil in Pupils.Where(p => p.Id <= 2))
        {
            var buffet = new Bill { Id = pupil.Id * 2 - 1, UserId = pupil.Id, Num = $"7700{pupil.Id:D4}01", BillType = "Buffet" };
            var dining = new Bill { Id = pupil.Id * 2, UserId = pupil.Id, Num = $"7700{pupil.Id:D4}02", BillType = "Diningroom" };
            Bills.AddRange(new[] { buffet, dining });
            var card = new Card(pupil.Id, pupil.Id, $"98700000{pupil.Id:D4}");
            Cards.Add(card);
            PaymentKeys.Add(new(pupil.Id, pupil.Id, Key(buffet.Num), Key(dining.Num)));
            Subscriptions.Add(new(pupil.Id, pupil.Id, Today.AddDays(-30), Today.AddDays(335), true));
            Replenishments.Add(new(NextId(), pupil.Id, dining.Id, 1000, Today.AddDays(-15).AddHours(19), "BillReplishmentTransaction"));
            Replenishments.Add(new(NextId(), pupil.Id, buffet.Id, 500, Today.AddDays(-15).AddHours(19).AddMinutes(2), "BillReplishmentTransaction"));
            foreach (var day in Lessons.Where(l => l.DepartmentId == pupil.DepartmentId && l.DateTime >= Today.AddDays(-14) && l.DateTime < Today).Select(l => l.DateTime).Distinct().OrderBy(d => d))
            {
                // The younger pupil's lunch is paid by the subsidy.
                FoodTransactions.Add(new(NextId(), pupil.Id, null, 1, 95, pupil.Id == 2 ? 95 : 0, day.AddHours(11).AddMinutes(20), day.AddHours(11).AddMinutes(20), true));
                if (random.Next(2) == 0)
                    FoodTransactions.Add(new(NextId(), pupil.Id, card.Id, 0, 25 + 5 * random.Next(8), 0, day.AddHours(10).AddMinutes(15), day.AddHours(10).AddMinutes(15), true));
            }
            UpdateBalances(pupil.Id);
        }
    }

    static string Key(string num) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("kshp:" + num)))[..16].ToLowerInvariant();

    /// <summary>A bill's balance: what was put on it less what was charged to it (buffet purchases the buffet bill, meals the dining-room bill).</summary>
    void UpdateBalances(int pupilId)
    {
        foreach (var bill in Bills.Where(b => b.UserId == pupilId))
            bill.Balance = Replenishments.Where(r => r.BillId == bill.Id).Sum(r => r.Sum)
                - FoodTransactions.Where(f => f.UserId == pupilId && f.Active && (f.MenuId == 0) == (bill.BillType == "Buffet")).Sum(f => f.Sum - f.Subsidy);
    }

    void MakeNewsChatsAndFiles()
    {
        News.Add(new(1, "Родительское собрание", "Уважаемые родители! Собрание пройдёт в четверг в 18:00 в актовом зале.", Today.AddDays(-3).AddHours(9), 1, 1));
        News.Add(new(2, "Итоги первой четверти", "Поздравляем учеников, закончивших четверть на «отлично»!", Today.AddDays(-12).AddHours(10), 1, 0));
        News.Add(new(3, "День открытых дверей", "В субботу школа приглашает будущих первоклассников и их родителей.", Today.AddDays(-1).AddHours(12), 1, 0));
        foreach (var pupil in Pupils.Where(p => p.Id <= 2))
        {
            var teacher = Teachers.First(t => t.Id == classTeacher[pupil.DepartmentId]);
            var chat = new Chat { Id = NextId(), UserId = pupil.Id, PeerId = teacher.Id, PeerFIO = teacher.FIO };
            Chats.Add(chat);
            AddMessage(chat, teacher.Id, "Добрый день! Напоминаю про сменную обувь.", Today.AddDays(-2).AddHours(16), "Readed");
            AddMessage(chat, pupil.Id, "Хорошо, спасибо!", Today.AddDays(-2).AddHours(18), "Readed");
            AddMessage(chat, teacher.Id, "Завтра классный час после третьего урока.", Today.AddDays(-1).AddHours(15), "Unread");
        }
        var essay = Lessons.Where(l => l.DepartmentId == 10 && l.DisciplineId == 3 && l.DateTime < Today).OrderBy(l => l.DateTime).SkipLast(1).Last();
        UserFiles.Add(new UserFiles { Id = NextId(), UserId = 1, LessonId = essay.Id, Title = "Сочинение", Type = ".txt", Content = Encoding.UTF8.GetBytes("Сочинение: как я провёл каникулы.") });
        foreach (var lesson in Lessons.Where(l => l.DateTime >= Today.AddDays(-7) && l.DisciplineId == 1))
            TeacherFiles.Add(new(NextId(), lesson.Id, "Задачи к уроку " + lesson.DateTime.ToString("dd.MM"), ".txt", true, Encoding.UTF8.GetBytes($"{lesson.Theme}\n{lesson.HomeWork}")));
    }

    CMessage AddMessage(Chat chat, int senderId, string text, DateTime sent, string type)
    {
        var message = new CMessage(NextId(), chat.Id, senderId, text, sent, type);
        Messages.Add(message);
        chat.LastMessageId = message.Id;
        return message;
    }

    public Logins FindLogin(string token) => string.IsNullOrEmpty(token) ? null : Logins.FirstOrDefault(l => l.Token == token);

    /// <summary>Checks the login and password; the login keeps its token while it is valid and gets one on its first log-in.</summary>
    public Logins LogIn(string login, string password)
    {
        var found = Logins.FirstOrDefault(l => string.Equals(l.Login, login, StringComparison.OrdinalIgnoreCase) && l.Password == password);
        if (found != null)
            found.Token ??= Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        return found;
    }

    public Department DepartmentOf(User pupil) => new() { Id = pupil.DepartmentId, UserId = pupil.Id, InstituteId = InstituteId, Title = SchoolTitle, UserClass = Classes[pupil.DepartmentId], EducationPeriodTypeKeyWord = "Quarter" };

    public User Pupil(int id) => Pupils.FirstOrDefault(p => p.Id == id);

    /// <summary>Tells every login holding the pupil about a new row at its next "Push.Push.get".</summary>
    void Notify(int pupilId, int id, string type)
    {
        foreach (var login in Logins.Where(l => l.Pupils.Contains(pupilId)))
        {
            if (!Pushes.TryGetValue(login.Id, out var queue))
                Pushes[login.Id] = queue = new List<Push>();
            queue.Add(new(id, pupilId, type, Pupil(pupilId).DepartmentId));
        }
        Console.WriteLine($"[push] {type} {id} for pupil {pupilId}");
    }

    public List<Push> TakePushes(IEnumerable<Logins> logins)
    {
        var taken = new List<Push>();
        foreach (var login in logins)
            if (Pushes.Remove(login.Id, out var queue))
                taken.AddRange(queue.Where(p => !taken.Contains(p)));
        return taken;
    }

    /// <summary>The turnstile: the pupil passes it now; the next pass of the day is an exit, the first an entrance.</summary>
    public Skud Pass(int pupilId)
    {
        var last = Passes.Where(p => p.UserId == pupilId && p.DateTime.Date == DateTime.Today).OrderBy(p => p.DateTime).LastOrDefault();
        var pass = new Skud(NextId(), pupilId, DateTime.Now, last?.TypeKeyword == "Entrance" ? "Exit" : "Entrance");
        Passes.Add(pass);
        Notify(pupilId, pass.Id, "Skud");
        return pass;
    }

    /// <summary>A teacher marks the pupil's last lesson of the subject held so far (any subject when none is named).</summary>
    public MarkValue Mark(int pupilId, int value, int? disciplineId)
    {
        var pupil = Pupil(pupilId);
        var lesson = Lessons.Where(l => l.DepartmentId == pupil.DepartmentId && l.DateTime <= Today && l.DisciplineId != 6 && (disciplineId == null || l.DisciplineId == disciplineId))
            .OrderBy(l => l.DateTime).ThenBy(l => l.BellId).LastOrDefault();
        if (lesson == null || value < 1 || value > 5)
            return null;
        var mark = new MarkValue(NextId(), pupilId, lesson.Id, lesson.TeacherId, value, true, DateTime.Now);
        Marks.Add(mark);
        Notify(pupilId, mark.Id, "MarkValue");
        return mark;
    }

    /// <summary>The class teacher writes to the pupil's chat.</summary>
    public CMessage Write(int pupilId, string text)
    {
        var chat = Chats.FirstOrDefault(c => c.UserId == pupilId);
        if (chat == null || string.IsNullOrWhiteSpace(text))
            return null;
        var message = AddMessage(chat, chat.PeerId, text, DateTime.Now, "Unread");
        Notify(pupilId, message.Id, "Cmessage");
        return message;
    }

    /// <summary>Moves sum from one of the pupil's bills to another; null when done, else why not.</summary>
    public string Transfer(Logins login, int billId, int toBillId, double sum)
    {
        var from = Bills.FirstOrDefault(b => b.Id == billId);
        var to = Bills.FirstOrDefault(b => b.Id == toBillId);
        if (from == null || to == null || from.UserId != to.UserId || !login.Pupils.Contains(from.UserId) || from == to)
            return "Счёт не найден";
        if (sum <= 0 || sum > from.Balance)
            return "Недостаточно средств на счёте";
        var now = DateTime.Now;
        var taken = new BillReplenishment(NextId(), from.UserId, from.Id, -sum, now, "TransferReplishment");
        var put = new BillReplenishment(NextId(), to.UserId, to.Id, sum, now, "TransferReplishment");
        Replenishments.AddRange(new[] { taken, put });
        UpdateBalances(from.UserId);
        Notify(from.UserId, put.Id, "BillReplenishment");
        return null;
    }

    public UserFiles AddUserFile(int pupilId, int lessonId, string title, string fileName, byte[] content)
    {
        var file = new UserFiles { Id = NextId(), UserId = pupilId, LessonId = lessonId, Title = title, Type = Path.GetExtension(fileName), Content = content };
        UserFiles.Add(file);
        return file;
    }

    /// <summary>The class's average mark of each subject over the dates (lessons from start to end).</summary>
    public IEnumerable<object> Averages(int departmentId, DateTime start, DateTime end) =>
        Marks.Where(m => m.Active).Select(m => (mark: m, lesson: Lessons.First(l => l.Id == m.LessonId)))
            .Where(x => x.lesson.DepartmentId == departmentId && x.lesson.DateTime >= start && x.lesson.DateTime <= end)
            .GroupBy(x => x.lesson.DisciplineId)
            .Select(g => new { DisciplineId = g.Key, AvgMark = Math.Round(g.Average(x => x.mark.MarkTypeValueId), 2) });

    /// <summary>The class list: its teacher, then its pupils.</summary>
    public IEnumerable<object> Contingent(int departmentId)
    {
        var teacher = Teachers.First(t => t.Id == classTeacher[departmentId]).FIO.Split(' ');
        return new[] { new { firstname = teacher[1], surname = teacher[0], middlename = teacher[2], isstudent = "0" } }
            .Concat(Pupils.Where(p => p.DepartmentId == departmentId).OrderBy(p => p.Surname)
                .Select(p => new { firstname = p.FirstName, surname = p.Surname, middlename = p.Patronumic, isstudent = "1" }));
    }
}
