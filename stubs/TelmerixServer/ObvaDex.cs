// The ObvaDex module's calls of the customer's own API (/{lang}/api/v1/…, POST JSON of WelvaVan.DataObjects.Business):
// work time entries with projects, absences, breaks, tasks, expenses and travel time, per employee and day; the
// expected time (8 h a working day), totals by day, week, month and year; validation of days by supervisors and
// project managers (0 pending, 1 validated, 2 rejected); projects with their place and their furniture; time clocks,
// whose signed QR codes start and stop an employee's timer.
using System.Globalization;
using System.Security.Cryptography;
using Newtonsoft.Json;
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;

namespace TelmerixServer;

/// <summary>
/// Serves time, validation, project and furniture calls from in-memory lists seeded with five weeks
/// of weekday entries; Map registers each POST route, which deserializes the JSON body and runs its
/// handler inside the locked delegate. Totals set Worked, non-break entries plus per-day travel
/// minutes, against eight hours per weekday counted from the employee's earliest entry. A day is
/// rejected (2) when any entry or expense is, pending (0) when any is or none exist, else validated
/// (1). Timer accepts a QR code only when its third '#' part equals Accounts.Md5 of payload and the
/// per-instance key from TimeClock/Parameters, within five minutes.
/// </summary>
public class WorkEntry
{
    public int Id { get; set; }
    public int EmployeeId { get; set; }
    public DateTime From { get; set; }
    public DateTime To { get; set; }
    public int Kind { get; set; }
    public int? ProjectId { get; set; }
    public int? AbsenceId { get; set; }
    public bool IsFullDay { get; set; }
    public bool TimerRunning { get; set; }
    public string Comment { get; set; }
    public int State { get; set; }
    public List<ProjectTaskContainer> Tasks { get; set; } = new();
    public DateTime Day => From.Date;
    public TimeSpan Duration => IsFullDay ? TimeSpan.FromHours(ObvaDex.HoursPerDay) : (TimerRunning ? DateTime.Now : To) - From;
}

public class ExpenseEntry
{
    public int Id { get; set; }
    public int EmployeeId { get; set; }
    public DateTime Day { get; set; }
    public int CatalogId { get; set; }
    public decimal? Quantity { get; set; }
    public string Remark { get; set; }
    public int State { get; set; }
}

public class Project
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Address { get; set; }
    public string Zip { get; set; }
    public string City { get; set; }
    public double? Latitude { get; set; }
    public double? Longitude { get; set; }
    public bool IsPlanned { get; set; }
    public List<int> Managers { get; set; } = new();
    public List<FurnitureContainer> Furnitures { get; set; } = new();
}

public class ObvaDex
{
    public const int HoursPerDay = 8;
    static readonly string[] StateColors = { "#FFF3CD", "#D4EDDA", "#F8D7DA" };
    static readonly int[] StatePictures = { 0, 1, 2 };
    static readonly (int Id, string Label, decimal Price, bool Quantity, string Unit)[] ExpenseCatalog =
        { (1, "Meal", 25m, false, null), (2, "Car", 0.7m, true, "km"), (3, "Parking", 2m, true, "h") };
    static readonly (int Id, string Name, string Unit)[] FurnitureCatalog = { (1, "Office chair", "pce"), (2, "Desk", "pce"), (3, "Cable duct", "m") };
    static readonly AbsenceContainer[] Absences =
        { new() { Id = 1, Label = "Holiday", IsActive = true, AbsenceKind = 1 }, new() { Id = 2, Label = "Sick", IsActive = true, AbsenceKind = 1 }, new() { Id = 3, Label = "Training", IsActive = true, AbsenceKind = 1 } };
    const int HolidayDaysPerYear = 25;

    readonly Accounts accounts;
    readonly List<WorkEntry> entries = new();
    readonly List<ExpenseEntry> expenses = new();
    readonly Dictionary<(int, DateTime), (int Minutes, string Remark, int State)> days = new();
    readonly List<Project> projects = new();
    readonly string signatureKey = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
    int nextId = 1;

    public ObvaDex(Accounts accounts)
    {
        this.accounts = accounts;
        int ana = accounts.Find("ana.muller@sion.example").Id, marc = accounts.Find("marc.rey@sion.example").Id;
        projects.Add(new Project { Id = 1, Name = "School Saint-Guérin", Address = "Rue de Gravelone 10", Zip = "1950", City = "Sion", Latitude = 46.2368, Longitude = 7.3502, IsPlanned = true, Managers = { ana } });
        projects.Add(new Project { Id = 2, Name = "Town hall offices", Address = "Rue du Grand-Pont 12", Zip = "1950", City = "Sion", Latitude = 46.2300, Longitude = 7.3624, IsPlanned = true, Managers = { ana } });
        projects.Add(new Project { Id = 3, Name = "Station square", Address = "Place de la Gare 1", Zip = "1950", City = "Sion", Latitude = 46.2276, Longitude = 7.3591 });
        projects[1].Furnitures.Add(new FurnitureContainer { FurnitureId = nextId++, FurnitureCatalogId = 2, FurnitureName = "Desk", UnitText = "pce", Quantity = 4, FurnitureDate = DateTime.Today.AddDays(-7), UserCreated = "Ana Muller" });
        // The past working days of this month and the last one, for both employees.
        for (var day = DateTime.Today.AddDays(-35); day < DateTime.Today; day = day.AddDays(1))
        {
            if (day.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday)
                continue;
            foreach (int employee in new[] { ana, marc })
            {
                entries.Add(new WorkEntry { Id = nextId++, EmployeeId = employee, From = day.AddHours(8), To = day.AddHours(12), ProjectId = 1 + day.Day % 2, State = day < DateTime.Today.AddDays(-14) ? 1 : 0 });
                entries.Add(new WorkEntry { Id = nextId++, EmployeeId = employee, From = day.AddHours(13), To = day.AddHours(17), ProjectId = 2, State = day < DateTime.Today.AddDays(-14) ? 1 : 0 });
            }
        }
    }

    #region Rules

    Account Employee(string email, int? contextEmployeeId = null)
    {
        var me = accounts.Find(email);
        if (me != null && contextEmployeeId > 0 && contextEmployeeId != me.Id && (me.Roles.Contains(CustomerApps.SupervisorRole) || me.Roles.Contains(CustomerApps.AdminRole)))
            return accounts.Employees.FirstOrDefault(e => e.Id == contextEmployeeId) ?? me;
        return me;
    }

    List<EmployeeContainer> Context(Account me) => me.Roles.Contains(CustomerApps.SupervisorRole)
        ? accounts.Employees.Select(e => new EmployeeContainer { Id = e.Id, Label = e.Name, IsMe = e.Id == me.Id }).ToList()
        : new List<EmployeeContainer>();

    static TimeSpan Expected(DateTime day) => day.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday ? TimeSpan.Zero : TimeSpan.FromHours(HoursPerDay);

    IEnumerable<WorkEntry> On(int employee, DateTime from, DateTime to) => entries.Where(e => e.EmployeeId == employee && e.Day >= from.Date && e.Day <= to.Date);

    /// <summary>Worked time: the entries that are no breaks (absences count as worked).</summary>
    TimeSpan Worked(int employee, DateTime from, DateTime to) =>
        TimeSpan.FromMinutes(On(employee, from, to).Where(e => e.Kind == 0).Sum(e => e.Duration.TotalMinutes)) + TimeSpan.FromMinutes(Travel(employee, from, to));

    int Travel(int employee, DateTime from, DateTime to) => days.Where(d => d.Key.Item1 == employee && d.Key.Item2 >= from.Date && d.Key.Item2 <= to.Date).Sum(d => d.Value.Minutes);

    /// <summary>Expected time of the days between, from the employee's first working day (the first entry) on.</summary>
    TimeSpan ExpectedBetween(int employee, DateTime from, DateTime to)
    {
        var first = entries.Where(e => e.EmployeeId == employee).Select(e => e.Day).DefaultIfEmpty(DateTime.Today).Min();
        var total = TimeSpan.Zero;
        for (var day = from.Date < first ? first : from.Date; day <= to.Date; day = day.AddDays(1))
            total += Expected(day);
        return total;
    }

    decimal Spent(int employee, DateTime from, DateTime to) =>
        expenses.Where(x => x.EmployeeId == employee && x.Day >= from.Date && x.Day <= to.Date).Sum(x => Price(x.CatalogId, x.Quantity));

    static decimal Price(int catalogId, decimal? quantity)
    {
        var item = ExpenseCatalog.First(c => c.Id == catalogId);
        return item.Quantity ? item.Price * (quantity ?? 0) : item.Price;
    }

    /// <summary>The day's state: rejected when one entry is, pending when one is, else validated (pending when empty).</summary>
    int State(int employee, DateTime day)
    {
        var states = On(employee, day, day).Select(e => e.State).Concat(expenses.Where(x => x.EmployeeId == employee && x.Day == day.Date).Select(x => x.State)).ToList();
        return states.Contains(2) ? 2 : states.Count == 0 || states.Contains(0) ? 0 : 1;
    }

    static int Week(DateTime day) => ISOWeek.GetWeekOfYear(day);

    static string Culture(string lang) => lang == "de" ? "de-CH" : lang == "en" ? "en-GB" : "fr-CH";

    static T Fail<T>(T response, string message) where T : ResponseBase
    {
        response.Errors.Add(new ResponseStatusItem { Code = 1, Message = message });
        return response;
    }

    #endregion

    #region Work time

    WorkTimeListByYearResponse ByYear(WorkTimeListByYearRequest request, string lang)
    {
        var me = accounts.Find(request.EmployeeUser);
        var employee = Employee(request.EmployeeUser, request.ContextEmployeeId);
        if (employee == null)
            return Fail(new WorkTimeListByYearResponse(), "Unknown employee");
        var culture = new CultureInfo(Culture(lang));
        int year = request.Year > 0 ? request.Year : DateTime.Today.Year;
        var response = new WorkTimeListByYearResponse
        {
            Year = year, GoPreviousYear = year > DateTime.Today.Year - 2, PreviousYear = year - 1, GoNextYear = year < DateTime.Today.Year, NextYear = year + 1,
            CurrencyPattern = "CHF {0}", EmployeesForContext = Context(me), HolidayShortText = "Holidays", AdditionalTimeShortText = "Overtime"
        };
        for (int month = 1; month <= 12; month++)
        {
            var first = new DateTime(year, month, 1);
            var last = new DateTime(Math.Min(first.AddMonths(1).AddDays(-1).Ticks, DateTime.Today.AddDays(-1).Ticks));
            var worked = Worked(employee.Id, first, first.AddMonths(1).AddDays(-1));
            var expected = last >= first ? ExpectedBetween(employee.Id, first, last) : TimeSpan.Zero;
            response.WorkTimeItems.Add(new WorkTimeItemMonthContainer
            {
                Year = year, Month = month, MonthText = culture.DateTimeFormat.GetMonthName(month), MonthTotalTime = worked, MonthExpectedTotalTime = expected,
                MonthAdditionalTotalTime = worked - expected, CurrencyPattern = response.CurrencyPattern, MonthTotalExpense = Spent(employee.Id, first, first.AddMonths(1).AddDays(-1))
            });
        }
        decimal usedDays = On(employee.Id, new DateTime(year, 1, 1), new DateTime(year, 12, 31)).Count(e => e.AbsenceId == 1 && e.IsFullDay);
        response.HolidayLastStateLabel = "Allowance";
        response.HolidayLastStateValueInDays = HolidayDaysPerYear;
        response.HolidayUsedLabel = "Taken";
        response.HolidayUsedValueInDays = usedDays;
        response.HolidayBalanceLabel = "Balance";
        response.HolidayBalanceValueInDays = HolidayDaysPerYear - usedDays;
        response.HolidayLastStateValueText = $"{HolidayDaysPerYear} d";
        response.HolidayUsedValueText = $"{usedDays} d";
        response.HolidayBalanceValueText = $"{HolidayDaysPerYear - usedDays} d";
        decimal overtime = (decimal)response.WorkTimeItems.Sum(m => m.MonthAdditionalTotalTime.TotalHours);
        response.AdditionalTimeBalanceLabel = "Balance";
        response.AdditionalTimeBalanceValue = Math.Round(overtime, 2);
        response.AdditionalTimeBalanceValueText = $"{overtime:0.00} h";
        response.TotalExpense = response.WorkTimeItems.Sum(m => m.MonthTotalExpense);
        return response;
    }

    WorkTimeListByMonthResponse ByMonth(WorkTimeListByMonthRequest request, string lang)
    {
        var employee = Employee(request.EmployeeUser, request.ContextEmployeeId);
        if (employee == null || request.Month is < 1 or > 12)
            return Fail(new WorkTimeListByMonthResponse(), "Unknown employee or month");
        var first = new DateTime(request.Year, request.Month, 1);
        var last = first.AddMonths(1).AddDays(-1);
        var response = new WorkTimeListByMonthResponse
        {
            Year = request.Year, Month = request.Month, Title = first.ToString("MMMM yyyy", new CultureInfo(Culture(lang))), StatesBgColor = StateColors, StatesPictures = StatePictures,
            CurrencyPattern = "CHF {0}", EmployeesForContext = Context(accounts.Find(request.EmployeeUser)), LabelSummary = "Total"
        };
        for (var start = first.AddDays(-(((int)first.DayOfWeek + 6) % 7)); start <= last; start = start.AddDays(7))
        {
            var end = start.AddDays(6);
            var worked = Worked(employee.Id, start, end);
            var expected = ExpectedBetween(employee.Id, start, end);
            response.WorkTimeItems.Add(new WorkTimeItemWeekContainer
            {
                Year = start.Year, Month = start.Month, Week = Week(start), WeekStart = start, WeekEnd = end, WeekText = $"{start:dd.MM} - {end:dd.MM}",
                WeekEffectiveTotalTime = worked, WeekExpectedTotalTime = expected, WeekAdditionalTotalTime = worked - expected, CurrencyPattern = response.CurrencyPattern,
                WeekTotalExpense = Spent(employee.Id, start, end),
                ValidationState = Enumerable.Range(0, 7).Select(i => State(employee.Id, start.AddDays(i))).Max()
            });
        }
        response.MonthEffectiveTotalTime = Worked(employee.Id, first, last);
        response.MonthExpectedTotalTime = ExpectedBetween(employee.Id, first, last);
        response.MonthAdditionalTotalTime = response.MonthEffectiveTotalTime - response.MonthExpectedTotalTime;
        response.MonthTotalExpense = Spent(employee.Id, first, last);
        return response;
    }

    WorkTimeListByWeekResponse ByWeek(WorkTimeListByWeekRequest request, string lang)
    {
        var employee = Employee(request.EmployeeUser, request.ContextEmployeeId);
        if (employee == null || request.Week is < 1 or > 53)
            return Fail(new WorkTimeListByWeekResponse(), "Unknown employee or week");
        var start = ISOWeek.ToDateTime(request.Year, request.Week, DayOfWeek.Monday);
        var culture = new CultureInfo(Culture(lang));
        var response = new WorkTimeListByWeekResponse
        {
            Year = request.Year, Month = request.Month, Week = request.Week, Title = $"{start:dd.MM.yyyy} - {start.AddDays(6):dd.MM.yyyy}", StatesBgColor = StateColors, StatesPictures = StatePictures,
            CurrencyPattern = "CHF {0}", EmployeesForContext = Context(accounts.Find(request.EmployeeUser)), LabelSummary = "Total"
        };
        for (int i = 0; i < 7; i++)
        {
            var day = start.AddDays(i);
            var worked = Worked(employee.Id, day, day);
            response.WorkTimeItems.Add(new WorkTimeItemDayContainer
            {
                Year = day.Year, Month = day.Month, Day = day.Day, Date = day, DayText = day.ToString("dddd dd.MM", culture), DayEffectiveTotalTime = worked,
                DayExpectedTotalTime = Expected(day), DayAdditionalTotalTime = worked - Expected(day), DayMaximalTotalTime = TimeSpan.FromHours(10),
                DayTravelTimeEffectiveTotalTime = TimeSpan.FromMinutes(Travel(employee.Id, day, day)), CurrencyPattern = response.CurrencyPattern,
                DayTotalExpense = Spent(employee.Id, day, day), ValidationState = State(employee.Id, day), IsVerifiedAndLocked = State(employee.Id, day) == 1
            });
        }
        response.WeekEffectiveTotalTime = Worked(employee.Id, start, start.AddDays(6));
        response.WeekExpectedTotalTime = ExpectedBetween(employee.Id, start, start.AddDays(6));
        response.WeekAdditionalTotalTime = response.WeekEffectiveTotalTime - response.WeekExpectedTotalTime;
        response.WeekTotalExpense = Spent(employee.Id, start, start.AddDays(6));
        return response;
    }

    ProjectContainer ProjectOf(int? id) => projects.Where(p => p.Id == id)
        .Select(p => new ProjectContainer { Id = p.Id, Label = p.Name, Search = p.Name + " " + p.City, IsPlanned = p.IsPlanned, Latitude = p.Latitude, Longitude = p.Longitude, DefaultTravelTime = TimeSpan.FromMinutes(15) })
        .FirstOrDefault();

    ExpenseContainer ExpenseOf(ExpenseEntry x)
    {
        var item = ExpenseCatalog.First(c => c.Id == x.CatalogId);
        return new ExpenseContainer
        {
            ExpenseId = x.Id, CatalogId = x.CatalogId, Label = item.Label, IsChecked = true, NeedsQuantity = item.Quantity, Quantity = x.Quantity, UnitText = item.Unit,
            WithRemark = true, Remark = x.Remark, ExpensePrice = Price(x.CatalogId, x.Quantity), ValidationState = x.State, IsVerifiedAndLocked = x.State == 1
        };
    }

    WorkTimeByDayResponse ByDay(int employeeId, DateTime day, Account me, string lang)
    {
        var culture = new CultureInfo(Culture(lang));
        var list = On(employeeId, day, day).OrderBy(e => e.From).ToList();
        var dayExpenses = expenses.Where(x => x.EmployeeId == employeeId && x.Day == day.Date).ToList();
        int state = State(employeeId, day);
        days.TryGetValue((employeeId, day.Date), out var dayInfo);
        var response = new WorkTimeByDayResponse
        {
            Year = day.Year, Month = day.Month, Day = day.Day, NextDay = day.AddDays(1), PreviousDay = day.AddDays(-1), Title = day.ToString("dddd dd MMMM yyyy", culture),
            ShowNextDayText = day.AddDays(1).ToString("dd.MM", culture), ShowPreviousDayText = day.AddDays(-1).ToString("dd.MM", culture), LabelSummary = "Total",
            CurrencyPattern = "CHF {0}", ProjectLabel = "Project", TimeMinutePrecision = 5, CanSelectBreak = true, StartDayDefault = TimeSpan.FromHours(8),
            DayEffectiveTotalTime = Worked(employeeId, day, day), DayExpectedTotalTime = Expected(day), DayMaximalTotalTime = TimeSpan.FromHours(10),
            ValidationState = state, IsVerifiedAndLocked = state == 1, IsValidationRejected = state == 2, CanRevalidate = state == 2, ValidationRemark = dayInfo.Remark,
            StatesBgColor = StateColors, StatesPictures = StatePictures, NewEventDefaultStartTime = TimeSpan.FromHours(8), NewEventDefaultEndTime = TimeSpan.FromHours(12),
            NewEventFullDayAllowed = true, CanCreateNewWorkTime = state != 1, CanCreateAbsence = state != 1, CanModifyFromToTime = true, CanCopy = state != 1,
            CopyInfoLabel = "Copy the entries of another day", CopyDefaultFrom = day.AddDays(-1), TravelTimeActive = true, TravelTimeDayOverall = true,
            TravelTimeTotalTime = TimeSpan.FromMinutes(dayInfo.Minutes), LabelTravelTimeSummary = "Travel time", TimeClockActive = true, TimeClockManualStartAllowed = true,
            TimeClockManualStopAllowed = true, ServerTime = DateTime.Now, SynchronizationInSeconds = 60, SynchronizationInSecondsError = 10, CanUserManageFurnitures = true,
            IsToday = day.Date == DateTime.Today, EmployeesForEntries = Context(me), CommentInfoActive = true, CommentInfoWorkTimeLabel = "Comment", CommentInfoAbsenceLabel = "Comment",
            FullDayExpectedMinutes = HoursPerDay * 60, ExpenseSummary = "Expenses"
        };
        foreach (var e in list)
        {
            var item = new WorkTimeItemContainer
            {
                Id = e.Id, WorkTimeKind = e.Kind, FromDate = e.From, ToDate = e.TimerRunning ? DateTime.Now : e.To, IntervalTime = e.Duration, IntervalTimeInMinutes = (int)e.Duration.TotalMinutes,
                IsFullDay = e.IsFullDay, ValidationState = e.State, IsVerifiedAndLocked = e.State == 1, IsIncludedInWorkTime = e.Kind == 0, SelectedProject = ProjectOf(e.ProjectId),
                SelectedAbsence = Absences.FirstOrDefault(a => a.Id == e.AbsenceId), ProjectTasks = e.Tasks, IsTimerRunning = e.TimerRunning,
                CommentInfo = new InfoCommentContainer { WorkTimeId = e.Id, Comment = e.Comment, ValidationState = e.State }
            };
            item.Label = item.SelectedAbsence?.Label ?? item.SelectedProject?.Label ?? (e.Kind == 1 ? "Break" : "Work");
            response.WorkTimeItems.Add(item);
            if (e.TimerRunning)
                response.WorkTimeInTimer = item;
            response.DisplayListCells.Add(new DisplayListCellContainer
            {
                WorkItemId = e.Id, ListCellKind = e.AbsenceId.HasValue ? 1 : e.Kind == 1 ? 2 : 0, Title = e.IsFullDay ? "Full day" : $"{e.From:HH:mm} - {(e.TimerRunning ? "…" : e.To.ToString("HH:mm"))}",
                SubTitle = item.Label, Description = e.Comment, ValidationState = e.State, IsVerifiedAndLocked = e.State == 1
            });
        }
        foreach (var item in ExpenseCatalog)
        {
            var spent = dayExpenses.FirstOrDefault(x => x.CatalogId == item.Id);
            response.Expenses.Add(spent != null ? ExpenseOf(spent) : new ExpenseContainer { CatalogId = item.Id, Label = item.Label, NeedsQuantity = item.Quantity, UnitText = item.Unit, WithRemark = true, ExpensePrice = item.Price, Position = item.Id });
        }
        response.ExpenseTotal = dayExpenses.Sum(x => Price(x.CatalogId, x.Quantity));
        foreach (var project in projects)
            response.Projects.Add(ProjectOf(project.Id));
        foreach (var absence in Absences)
            response.Absences.Add(absence);
        return response;
    }

    WorkTimeByDayResponse Day(WorkTimeByDayRequest request, string lang)
    {
        var me = accounts.Find(request.EmployeeUser);
        // A supervisor or project manager validating looks at the employee being validated.
        int? other = request.ValidationForSup == true || request.ValidationForPm == true ? request.ValidationEmployeeId ?? request.EmployeeId : request.ContextEmployeeId;
        var employee = Employee(request.EmployeeUser, other);
        if (employee == null)
            return Fail(new WorkTimeByDayResponse(), "Unknown employee");
        return ByDay(employee.Id, new DateTime(request.Year, request.Month, request.Day), me, lang);
    }

    WorkTimeByDayResponse Modify(WorkTimeModifyRequest request, string lang)
    {
        var me = accounts.Find(request.EmployeeUser);
        var employee = Employee(request.EmployeeUser, request.EmployeeId);
        if (employee == null)
            return Fail(new WorkTimeByDayResponse(), "Unknown employee");
        var day = new DateTime(request.Year, request.Month, request.Day);
        if (request.Year == 0)
            day = (request.DeviceLocalTime ?? DateTime.Now).Date;

        if (!string.IsNullOrEmpty(request.CodeScan) || request.TimerStart == true || request.TimerStop == true)
            return Timer(request, employee, me, lang);

        var entry = request.WorkTimeId.HasValue ? entries.FirstOrDefault(e => e.Id == request.WorkTimeId && e.EmployeeId == employee.Id) : null;
        if (request.WorkTimeId.HasValue && entry == null)
            return Fail(new WorkTimeByDayResponse(), "This entry does not exist any more");
        if (entry != null && entry.State == 1)
            return Fail(ByDay(employee.Id, day, me, lang), "This entry is validated and cannot be changed");
        if (request.ActionDelete)
        {
            entries.Remove(entry);
            return ByDay(employee.Id, entry.Day, me, lang);
        }

        var from = request.IsFullDay ? day : day + request.FromDate.TimeOfDay;
        var to = request.IsFullDay ? day.AddHours(HoursPerDay) : day + request.ToDate.TimeOfDay;
        if (!request.IsFullDay && to <= from)
            return Fail(ByDay(employee.Id, day, me, lang), "The end must be after the start");
        if (request.SelectedAbsenceId == null && request.WorkTimeKind == 0 && request.SelectedProjectId == null)
            return Fail(ByDay(employee.Id, day, me, lang), "Choose a project");
        if (On(employee.Id, day, day).Any(e => e != entry && !e.IsFullDay && !request.IsFullDay && e.From < to && from < e.To))
            return Fail(ByDay(employee.Id, day, me, lang), "This time overlaps another entry");

        if (entry == null)
        {
            entry = new WorkEntry { Id = nextId++, EmployeeId = employee.Id };
            entries.Add(entry);
        }
        entry.From = from;
        entry.To = to;
        entry.IsFullDay = request.IsFullDay;
        entry.Kind = request.WorkTimeKind;
        entry.ProjectId = request.SelectedAbsenceId.HasValue ? null : request.SelectedProjectId;
        entry.AbsenceId = request.SelectedAbsenceId;
        entry.State = 0;
        if (request.CommentInfo != null)
            entry.Comment = request.CommentInfo.Comment;
        foreach (var task in request.ProjectTasks ?? new List<ProjectTaskModifyContainer>())
        {
            entry.Tasks.RemoveAll(t => t.ProjectTaskId == task.ProjectTaskId && task.ProjectTaskId.HasValue);
            if (task.Action != (int)WelvaVan.DataObjects.Enums.ActionType.Delete)
                entry.Tasks.Add(new ProjectTaskContainer { ProjectTaskId = task.ProjectTaskId ?? nextId++, ProjectTaskName = task.FreeProjectTask, ProjectTaskCode = task.FreeProjectCode, DurationInMinutes = task.DurationInMinutes });
        }
        foreach (var expense in request.Expenses ?? new List<ExpenseModifyContainer>())
            ChangeExpense(employee.Id, day, expense);
        if (request.TravelTimeInMinutes.HasValue)
            days[(employee.Id, day)] = (request.TravelTimeInMinutes.Value, days.GetValueOrDefault((employee.Id, day)).Remark, 0);
        return ByDay(employee.Id, day, me, lang);
    }

    /// <summary>Starts or stops the employee's timer: by hand, or with a time clock's QR code, which must be signed and at most 5 minutes old.</summary>
    WorkTimeByDayResponse Timer(WorkTimeModifyRequest request, Account employee, Account me, string lang)
    {
        var now = request.DeviceLocalTime ?? DateTime.Now;
        int? projectId = request.SelectedProjectId;
        int? absenceId = null;
        if (!string.IsNullOrEmpty(request.CodeScan))
        {
            var parts = request.CodeScan.Split('#');
            if (parts.Length != 3 || parts[0] != "SWT.1.0" || parts[2] != Accounts.Md5(parts[1] + ":" + signatureKey))
                return Fail(ByDay(employee.Id, now.Date, me, lang), "This QR code is not one of our time clocks");
            var code = JsonConvert.DeserializeObject<TimeClockQRCode>(parts[1]);
            if (!DateTime.TryParseExact(code.Time, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var shown) || Math.Abs((DateTime.Now - shown).TotalMinutes) > 5)
                return Fail(ByDay(employee.Id, now.Date, me, lang), "This QR code has expired, scan the time clock again");
            projectId = code.ProjectId ?? projectId;
            absenceId = code.AbsenceId;
            now = shown;
        }

        var running = entries.FirstOrDefault(e => e.EmployeeId == employee.Id && e.TimerRunning);
        if (running != null && request.TimerStart != true)
        {
            running.TimerRunning = false;
            running.To = now;
            Console.WriteLine($"[timeclock] {employee.Email} stopped at {now:HH:mm}");
        }
        else if (running == null && request.TimerStop != true)
        {
            if (projectId == null && absenceId == null)
                projectId = projects.First().Id;
            entries.Add(new WorkEntry { Id = nextId++, EmployeeId = employee.Id, From = now, To = now, TimerRunning = true, ProjectId = absenceId.HasValue ? null : projectId, AbsenceId = absenceId });
            Console.WriteLine($"[timeclock] {employee.Email} started at {now:HH:mm}");
        }
        else
            return Fail(ByDay(employee.Id, now.Date, me, lang), running == null ? "No timer is running" : "A timer is running already");
        return ByDay(employee.Id, now.Date, me, lang);
    }

    void ChangeExpense(int employee, DateTime day, ExpenseModifyContainer change)
    {
        expenses.RemoveAll(x => x.EmployeeId == employee && x.Day == day.Date && (x.Id == change.ExpenseId || x.CatalogId == change.CatalogId) && x.State != 1);
        // A quantity expense is kept while it has a quantity (its cell has no switch); the others while checked.
        if (ExpenseCatalog.Any(c => c.Id == change.CatalogId && (c.Quantity ? change.Quantity > 0 : change.IsChecked)))
            expenses.Add(new ExpenseEntry { Id = nextId++, EmployeeId = employee, Day = day.Date, CatalogId = change.CatalogId, Quantity = change.Quantity, Remark = change.Remark });
    }

    ExpenseModifyResponse ModifyExpense(ExpenseModifyRequest request)
    {
        var employee = Employee(request.EmployeeUser, request.ContextEmployeeId);
        if (employee == null)
            return Fail(new ExpenseModifyResponse(), "Unknown employee");
        var day = new DateTime(request.Year, request.Month, request.Day);
        if (State(employee.Id, day) == 1)
            return Fail(new ExpenseModifyResponse(), "This day is validated and cannot be changed");
        var item = ExpenseCatalog.FirstOrDefault(c => c.Id == request.Expense.CatalogId);
        if (item.Id == 0)
            return Fail(new ExpenseModifyResponse(), "Unknown expense");
        if (request.Expense.IsChecked && item.Quantity && !(request.Expense.Quantity > 0))
            return Fail(new ExpenseModifyResponse(), "Give a quantity");
        ChangeExpense(employee.Id, day, request.Expense);
        var saved = expenses.FirstOrDefault(x => x.EmployeeId == employee.Id && x.Day == day && x.CatalogId == item.Id);
        return new ExpenseModifyResponse
        {
            Year = day.Year, Month = day.Month, Day = day.Day, CurrencyPattern = "CHF {0}", TotalExpense = Spent(employee.Id, day, day),
            Expense = saved != null ? ExpenseOf(saved) : new ExpenseContainer { CatalogId = item.Id, Label = item.Label, NeedsQuantity = item.Quantity, UnitText = item.Unit }
        };
    }

    TravelTimeModifyResponse ModifyTravelTime(TravelTimeModifyRequest request)
    {
        var employee = Employee(request.EmployeeUser, request.ContextEmployeeId);
        if (employee == null || request.TravelTimeInMinutes < 0)
            return Fail(new TravelTimeModifyResponse(), "Unknown employee or negative travel time");
        var day = new DateTime(request.Year, request.Month, request.Day);
        var info = days.GetValueOrDefault((employee.Id, day));
        days[(employee.Id, day)] = (request.TravelTimeInMinutes, info.Remark, info.State);
        return new TravelTimeModifyResponse
        {
            Year = day.Year, Month = day.Month, Day = day.Day, DayEffectiveTotalTime = Worked(employee.Id, day, day), DayExpectedTotalTime = Expected(day),
            DayMaximalTotalTime = TimeSpan.FromHours(10), TravelTimeTotalTime = TimeSpan.FromMinutes(request.TravelTimeInMinutes)
        };
    }

    WorkTimeByDayResponse CopyDay(WorkTimeCopyDayRequest request, string lang)
    {
        var me = accounts.Find(request.EmployeeUser);
        var employee = Employee(request.EmployeeUser, request.ContextEmployeeId);
        if (employee == null)
            return Fail(new WorkTimeByDayResponse(), "Unknown employee");
        var target = request.CopyToDate.Date;
        if (State(employee.Id, target) == 1 || On(employee.Id, target, target).Any())
            return Fail(ByDay(employee.Id, target, me, lang), "The day to copy to already has entries");
        var source = On(employee.Id, request.CopyFromDate, request.CopyFromDate).Where(e => !e.TimerRunning).ToList();
        if (source.Count == 0)
            return Fail(ByDay(employee.Id, target, me, lang), "The day to copy from has no entries");
        foreach (var e in source)
            entries.Add(new WorkEntry
            {
                Id = nextId++, EmployeeId = employee.Id, From = target + e.From.TimeOfDay, To = target + e.To.TimeOfDay, Kind = e.Kind, ProjectId = e.ProjectId,
                AbsenceId = e.AbsenceId, IsFullDay = e.IsFullDay, Comment = e.Comment
            });
        return ByDay(employee.Id, target, me, lang);
    }

    #endregion

    #region Validation

    bool Validates(Account validator, int? projectId) => validator != null && (projectId > 0
        ? projects.Any(p => p.Id == projectId && p.Managers.Contains(validator.Id)) || validator.Roles.Contains(CustomerApps.AdminRole)
        : validator.Roles.Contains(CustomerApps.SupervisorRole) || validator.Roles.Contains(CustomerApps.AdminRole));

    /// <summary>The days an employee worked (on the project, when one is given), newest first.</summary>
    IEnumerable<DateTime> DaysOf(int employee, int? projectId) => entries.Where(e => e.EmployeeId == employee && (!(projectId > 0) || e.ProjectId == projectId))
        .Select(e => e.Day).Distinct().OrderByDescending(d => d);

    ValidationDayContainer DayOf(int employee, DateTime day, CultureInfo culture) => new()
    {
        Key = $"{employee}-{day:yyyyMMdd}", Year = day.Year, Month = day.Month, Day = day.Day, DayText = day.ToString("dddd dd.MM.yyyy", culture), EmployeeId = employee,
        DayEffectiveTotalTime = Worked(employee, day, day), DayExpectedTotalTime = Expected(day), DayMaximalTotalTime = TimeSpan.FromHours(10), State = State(employee, day)
    };

    ValidationEmployeesResponse EmployeesForValidation(ValidationEmployeesRequest request)
    {
        var validator = accounts.Find(request.ValidatorUser);
        if (!Validates(validator, request.ProjectId))
            return Fail(new ValidationEmployeesResponse(), "You may not validate these days");
        var response = new ValidationEmployeesResponse { Title = "Validation", Subtitle = request.ProjectId > 0 ? projects.First(p => p.Id == request.ProjectId).Name : "Employees", StatesBgColor = StateColors, StatesPictures = StatePictures };
        foreach (var employee in accounts.Employees.Where(e => DaysOf(e.Id, request.ProjectId).Any()))
        {
            var states = DaysOf(employee.Id, request.ProjectId).Select(d => State(employee.Id, d)).ToList();
            response.Employees.Add(new ValidationEmployeeContainer { Id = employee.Id, Name1 = employee.Name, Name2 = $"{states.Count(s => s == 0)} day(s) to validate", State = states.Contains(0) ? 0 : states.Contains(2) ? 2 : 1 });
        }
        return response;
    }

    ValidationDaysEntriesResponse DaysForEmployee(ValidationDaysEntriesRequest request, string lang)
    {
        var validator = accounts.Find(request.ValidatorUser);
        var employee = accounts.Employees.FirstOrDefault(e => e.Id == request.EmployeeId);
        if (!Validates(validator, request.ProjectId) || employee == null)
            return Fail(new ValidationDaysEntriesResponse(), "You may not validate these days");
        var culture = new CultureInfo(Culture(lang));
        var response = new ValidationDaysEntriesResponse { Title = employee.Name, Subtitle = "Days to validate", StatesBgColor = StateColors, StatesPictures = StatePictures };
        foreach (var day in DaysOf(employee.Id, request.ProjectId))
            response.Days.Add(DayOf(employee.Id, day, culture));
        return response;
    }

    ValidationDayChangeResponse ValidationDayChange(ValidationDayChangeRequest request)
    {
        var validator = accounts.Find(request.ValidatorUser);
        if (!Validates(validator, request.ValidationForPm == true ? request.ValidationProjectId : null) || request.ValidationAction is not (1 or 2))
            return Fail(new ValidationDayChangeResponse(), "You may not validate this day");
        if (request.ValidationAction == 2 && string.IsNullOrWhiteSpace(request.ValidationRemark))
            return Fail(new ValidationDayChangeResponse(), "Say why the day is rejected");
        var day = new DateTime(request.Year, request.Month, request.Day);
        int changed = 0;
        foreach (var entry in entries.Where(e => e.EmployeeId == request.EmployeeId && e.Day == day && request.ValidationWorkTimeItems.Contains(e.Id) && e.State == 0))
        {
            entry.State = request.ValidationAction;
            changed++;
        }
        foreach (var expense in expenses.Where(x => x.EmployeeId == request.EmployeeId && x.Day == day && request.ValidationExpenseItems.Contains(x.Id) && x.State == 0))
        {
            expense.State = request.ValidationAction;
            changed++;
        }
        var info = days.GetValueOrDefault((request.EmployeeId ?? 0, day));
        days[(request.EmployeeId ?? 0, day)] = (info.Minutes, request.ValidationRemark, request.ValidationAction);
        var employee = accounts.Employees.FirstOrDefault(e => e.Id == request.EmployeeId);
        if (request.ValidationAction == 2 && employee != null)
            Console.WriteLine($"[mail] To {employee.Email}: your day {day:dd.MM.yyyy} was rejected: {request.ValidationRemark}");
        return new ValidationDayChangeResponse { ValidationConfirmMessage = $"{changed} entr{(changed == 1 ? "y" : "ies")} {(request.ValidationAction == 1 ? "validated" : "rejected")}" };
    }

    ValidationDaysEntriesForCheckResponse RejectedDays(ValidationDaysEntriesForCheckRequest request, string lang)
    {
        var employee = Employee(request.EmployeeUser, request.ContextEmployeeId);
        if (employee == null)
            return Fail(new ValidationDaysEntriesForCheckResponse(), "Unknown employee");
        var culture = new CultureInfo(Culture(lang));
        var response = new ValidationDaysEntriesForCheckResponse { Title = "Rejected days", Subtitle = employee.Name, StatesBgColor = StateColors, StatesPictures = StatePictures, EmployeesForContext = Context(accounts.Find(request.EmployeeUser)) };
        foreach (var day in DaysOf(employee.Id, null).Where(d => State(employee.Id, d) == 2))
            response.Days.Add(DayOf(employee.Id, day, culture));
        return response;
    }

    ValidationAgainResponse ValidationAgain(ValidationAgainRequest request)
    {
        var employee = Employee(request.EmployeeUser, request.ContextEmployeeId);
        var day = new DateTime(request.Year, request.Month, request.Day);
        if (employee == null || State(employee.Id, day) != 2)
            return Fail(new ValidationAgainResponse(), "This day is not rejected");
        foreach (var entry in On(employee.Id, day, day).Where(e => e.State == 2))
            entry.State = 0;
        foreach (var expense in expenses.Where(x => x.EmployeeId == employee.Id && x.Day == day && x.State == 2))
            expense.State = 0;
        return new ValidationAgainResponse { ActionConfirmMessage = $"The day {day:dd.MM.yyyy} is sent for validation again" };
    }

    ValidationProjectsForPmResponse ProjectsForManager(ValidationProjectsForPmRequest request)
    {
        var manager = accounts.Find(request.ProjectManagerUser);
        if (manager == null)
            return Fail(new ValidationProjectsForPmResponse(), "Unknown user");
        var response = new ValidationProjectsForPmResponse { Title = "Projects", Subtitle = manager.Name, StatesBgColor = StateColors, StatesPictures = StatePictures };
        foreach (var project in projects.Where(p => p.Managers.Contains(manager.Id)))
        {
            bool pending = entries.Any(e => e.ProjectId == project.Id && e.State == 0);
            response.Projects.Add(new ValidationProjectContainer { Id = project.Id, Name1 = project.Name, Name2 = project.City, State = pending ? 0 : 1 });
        }
        return response;
    }

    #endregion

    #region Projects and furniture

    ProjectListResponse ProjectsList(ProjectListRequest request)
    {
        var me = accounts.Find(request.EmployeeUser);
        if (me == null)
            return Fail(new ProjectListResponse(), "Unknown employee");
        var response = new ProjectListResponse { ZoomLevel = 13, UseSearchField = true, CanUserCreateProject = me.Roles.Contains(CustomerApps.ProjectManagerRole), CreateProjectLabel = "New project" };
        foreach (var project in projects.Where(p => !request.FilterOnPlanification || p.IsPlanned))
            response.ProjectItems.Add(ProjectOf(project.Id));
        return response;
    }

    ProjectInfoResponse ProjectInfo(ProjectInfoRequest request)
    {
        var me = accounts.Find(request.EmployeeUser);
        var project = projects.FirstOrDefault(p => p.Id == request.ProjectId);
        if (me == null || project == null)
            return Fail(new ProjectInfoResponse(), "Unknown project");
        var response = new ProjectInfoResponse
        {
            ProjectId = project.Id, Label = project.Name, HtmlString = $"<h2>{project.Name}</h2><p>{project.Address}<br/>{project.Zip} {project.City}</p>",
            Latitude = project.Latitude ?? 0, Longitude = project.Longitude ?? 0, ShowMapButton = project.Latitude.HasValue,
            CanUserModifyProject = project.Managers.Contains(me.Id) || me.Roles.Contains(CustomerApps.AdminRole), ModifyProjectLabel = "Modify"
        };
        if (project.Latitude.HasValue)
            response.WebLinks.Add(new WebLinkContainer { Label = "Route", WebLink = $"https://www.openstreetmap.org/?mlat={project.Latitude?.ToString(CultureInfo.InvariantCulture)}&mlon={project.Longitude?.ToString(CultureInfo.InvariantCulture)}" });
        return response;
    }

    static FormElementContainer Field(string label, string name, string value, int type = 0, bool geo = false) =>
        new() { Label = label, FieldName = name, CurrentValue = value, FormFieldType = type, IsGeoPicker = geo };

    ProjectCreateOrModifyResponse CreateOrModifyProject(ProjectCreateOrModifyRequest request)
    {
        var me = accounts.Find(request.EmployeeUser);
        var project = projects.FirstOrDefault(p => p.Id == request.ProjectId);
        if (me == null || !me.Roles.Contains(CustomerApps.ProjectManagerRole) || (request.ProjectId > 0 && project == null))
            return Fail(new ProjectCreateOrModifyResponse(), "You may not create or modify projects");
        var form = new FormEditorContainer { LatitudeField = "latitude", LongitudeField = "longitude", AddressField = "address", ZipField = "zip", CityField = "city" };
        form.FormElements.Add(Field("Name", "name", project?.Name));
        form.FormElements.Add(Field("Address", "address", project?.Address, geo: true));
        form.FormElements.Add(Field("Postcode", "zip", project?.Zip));
        form.FormElements.Add(Field("City", "city", project?.City));
        form.FormElements.Add(Field("Latitude", "latitude", project?.Latitude?.ToString(CultureInfo.InvariantCulture), 4));
        form.FormElements.Add(Field("Longitude", "longitude", project?.Longitude?.ToString(CultureInfo.InvariantCulture), 4));
        form.FormElements.Add(Field("Planned", "planned", (project?.IsPlanned ?? true).ToString(), 2));
        return new ProjectCreateOrModifyResponse { ProjectId = project?.Id, FormEditor = form };
    }

    ProjectCreateOrModifyResponse SaveProject(ProjectCreateOrModifyRequest request)
    {
        var me = accounts.Find(request.EmployeeUser);
        if (me == null || !me.Roles.Contains(CustomerApps.ProjectManagerRole) || request.FormEditor == null)
            return Fail(new ProjectCreateOrModifyResponse(), "You may not create or modify projects");
        string Value(string name) => request.FormEditor.FormElements.FirstOrDefault(f => f.FieldName == name)?.CurrentValue;
        double? Number(string name) => double.TryParse(Value(name)?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double n) ? n : null;
        if (string.IsNullOrWhiteSpace(Value("name")))
            return Fail(new ProjectCreateOrModifyResponse { FormEditor = request.FormEditor }, "The project needs a name");
        var project = projects.FirstOrDefault(p => p.Id == request.ProjectId);
        if (project == null)
        {
            project = new Project { Id = projects.Max(p => p.Id) + 1, Managers = { me.Id } };
            projects.Add(project);
        }
        project.Name = Value("name").Trim();
        project.Address = Value("address");
        project.Zip = Value("zip");
        project.City = Value("city");
        project.Latitude = Number("latitude");
        project.Longitude = Number("longitude");
        project.IsPlanned = !string.Equals(Value("planned"), "false", StringComparison.OrdinalIgnoreCase);
        return new ProjectCreateOrModifyResponse { ProjectId = project.Id, FormEditor = request.FormEditor, SuccessMessage = $"The project {project.Name} is saved" };
    }

    /// <summary>Places of this server's address list (the same as the device's): an address gives its position, a position the nearest address.</summary>
    static readonly (double Lat, double Lon, string Address, string Number, string Zip, string City)[] Places =
    {
        (46.2331, 7.3597, "Place de la Planta", "", "1950", "Sion"), (46.2300, 7.3624, "Rue du Grand-Pont", "12", "1950", "Sion"),
        (46.2353, 7.3625, "Château de Valère", "", "1950", "Sion"), (46.2276, 7.3591, "Place de la Gare", "1", "1950", "Sion"),
        (46.2368, 7.3502, "Rue de Gravelone", "10", "1950", "Sion")
    };

    GeolocalizationResponse Geolocalization(GeolocalizationRequest request)
    {
        var place = request.Latitude.HasValue && request.Longitude.HasValue
            ? Places.OrderBy(p => Math.Pow(p.Lat - request.Latitude.Value, 2) + Math.Pow((p.Lon - request.Longitude.Value) * Math.Cos(p.Lat * Math.PI / 180), 2)).First()
            : Places.FirstOrDefault(p => !string.IsNullOrEmpty(request.Address) && p.Address.Contains(request.Address.Trim(), StringComparison.OrdinalIgnoreCase));
        if (place.Address == null)
            return Fail(new GeolocalizationResponse(), "Address not found");
        return new GeolocalizationResponse { Latitude = place.Lat, Longitude = place.Lon, Address = place.Address, StreetNumber = place.Number, Zip = place.Zip, City = place.City, CountryISO = "CH" };
    }

    ProjectsForFurnitureResponse ProjectsForFurniture(ProjectsForFurnitureRequest request)
    {
        if (accounts.Find(request.EmployeeUser) == null)
            return Fail(new ProjectsForFurnitureResponse(), "Unknown employee");
        var response = new ProjectsForFurnitureResponse { Title = "Furniture", Subtitle = "Choose a project" };
        foreach (var project in projects)
            response.Projects.Add(new FurnitureProjectContainer { Id = project.Id, ProjectName = project.Name });
        return response;
    }

    FurnitureForProjectResponse FurnitureOf(Project project, Account me)
    {
        var response = new FurnitureForProjectResponse { ProjectId = project.Id, Title = project.Name, CanAdd = true, FurnitureFreeAllowed = true, Info1Label = "Room", Info2Label = "Remark" };
        foreach (var item in FurnitureCatalog)
            response.FurnituresInCatalog.Add(new FurnitureContainer { FurnitureCatalogId = item.Id, FurnitureName = item.Name, SearchText = item.Name, UnitText = item.Unit, ScanCode = "F" + item.Id });
        foreach (var furniture in project.Furnitures)
        {
            furniture.IsOwn = furniture.UserCreated == me.Name;
            furniture.CanEditOrDelete = furniture.IsOwn || project.Managers.Contains(me.Id);
            response.Furnitures.Add(furniture);
        }
        response.Units.Add(new UnitContainer { UnitId = 1, UnitText = "pce" });
        response.Units.Add(new UnitContainer { UnitId = 2, UnitText = "m" });
        return response;
    }

    FurnitureForProjectResponse FurnitureForProject(FurnitureForProjectRequest request)
    {
        var me = accounts.Find(request.EmployeeUser);
        var project = projects.FirstOrDefault(p => p.Id == request.ProjectId);
        return me == null || project == null ? Fail(new FurnitureForProjectResponse(), "Unknown project") : FurnitureOf(project, me);
    }

    FurnitureForProjectResponse ChangeFurniture(FurnitureForProjectChangeRequest request)
    {
        var me = accounts.Find(request.EmployeeUser);
        var project = request.Action == 1 ? projects.FirstOrDefault(p => p.Id == request.ProjectId) : projects.FirstOrDefault(p => p.Furnitures.Any(f => f.FurnitureId == request.FurnitureId));
        if (me == null || project == null)
            return Fail(new FurnitureForProjectResponse(), "Unknown project or furniture");
        var furniture = project.Furnitures.FirstOrDefault(f => f.FurnitureId == request.FurnitureId);
        switch (request.Action)
        {
            case 1:
                var item = FurnitureCatalog.FirstOrDefault(c => c.Id == request.FurnitureCatalogId);
                if (item.Id == 0 && string.IsNullOrWhiteSpace(request.FreeFurniture))
                    return Fail(FurnitureOf(project, me), "Choose a piece of furniture");
                if (!(request.Quantity > 0))
                    return Fail(FurnitureOf(project, me), "Give a quantity");
                project.Furnitures.Add(new FurnitureContainer
                {
                    FurnitureId = nextId++, FurnitureCatalogId = item.Id == 0 ? null : item.Id, FurnitureName = item.Name ?? request.FreeFurniture, FreeFurniture = request.FreeFurniture,
                    ScanCode = request.FreeFurnitureScanCode, UnitText = item.Unit ?? (request.FreeFurnitureUnitKind == 2 ? "m" : "pce"), Quantity = request.Quantity,
                    FurnitureDate = request.FurnitureDate ?? DateTime.Today, UserCreated = me.Name, FreeInfo1 = request.FreeInfo1, FreeInfo2 = request.FreeInfo2
                });
                break;
            case 2 when furniture != null && request.Quantity > 0:
                furniture.Quantity = request.Quantity;
                break;
            case 3 when furniture != null:
                project.Furnitures.Remove(furniture);
                break;
            default:
                return Fail(FurnitureOf(project, me), "This change is not possible");
        }
        return FurnitureOf(project, me);
    }

    #endregion

    TimeClockParametersResponse TimeClockParameters(TimeClockParametersRequest request)
    {
        var clock = accounts.Find(request.TimeClockUser);
        if (clock == null || !clock.Roles.Contains(CustomerApps.TimeClockRole))
            return Fail(new TimeClockParametersResponse(), "This account is no time clock");
        return new TimeClockParametersResponse
        {
            TimeClockId = clock.Id, ClockName = "Entrance " + clock.Name, CompanyId = 1, ProjectId = projects.First().Id, SynchronizationInSeconds = 30,
            SynchronizationInSecondsError = 10, SignatureKey = signatureKey, UnlockPassword = "1234"
        };
    }

    /// <summary>PrinoVex's check-in: a picture of the guest's identity card (a PNG or JPEG) opens a booking for the account.</summary>
    ScanIdResponse ScanId(ScanIdRequest request, string root)
    {
        var guest = accounts.Find(request.Email);
        byte[] picture;
        try
        {
            picture = Convert.FromBase64String(request.Base64ByteArray ?? string.Empty);
        }
        catch (FormatException)
        {
            picture = Array.Empty<byte>();
        }
        bool isPicture = picture.Length > 8 && (picture[0] == 0x89 && picture[1] == 0x50 || picture[0] == 0xFF && picture[1] == 0xD8);
        if (guest == null || !isPicture)
            return Fail(new ScanIdResponse(), guest == null ? "Unknown guest" : "The scan is no picture of an identity card");
        int booking = nextId++;
        Console.WriteLine($"[checkin] booking {booking} for {guest.Email} ({picture.Length} bytes scanned)");
        return new ScanIdResponse { Url = $"{root}/web/booking?id={booking}" };
    }

    public void Map(WebApplication app, Func<Func<IResult>, IResult> locked)
    {
        app.MapPost("/{lang}/api/v1/Helper/ScanId", async (HttpContext http) =>
        {
            var request = JsonConvert.DeserializeObject<ScanIdRequest>(await new StreamReader(http.Request.Body).ReadToEndAsync());
            return locked(() => request == null ? Results.BadRequest() : Results.Content(JsonConvert.SerializeObject(ScanId(request, $"{http.Request.Scheme}://{http.Request.Host}")), "application/json"));
        });

        void Call<TRequest>(string path, Func<TRequest, string, object> handle) where TRequest : RequestBase =>
            app.MapPost("/{lang}/api/v1/" + path, async (HttpContext http, string lang) =>
            {
                var request = JsonConvert.DeserializeObject<TRequest>(await new StreamReader(http.Request.Body).ReadToEndAsync());
                return locked(() => request == null ? Results.BadRequest() : Results.Content(JsonConvert.SerializeObject(handle(request, lang)), "application/json"));
            });

        Call<GlobalConfigurationRequest>("General/GlobalConfiguration", (r, l) => new GlobalConfigurationResponse());
        Call<WorkTimeListByYearRequest>("WorkTime/ListByYear", ByYear);
        Call<WorkTimeListByMonthRequest>("WorkTime/ListByMonth", ByMonth);
        Call<WorkTimeListByWeekRequest>("WorkTime/ListByWeek", ByWeek);
        Call<WorkTimeByDayRequest>("WorkTime/ByDay", Day);
        Call<WorkTimeModifyRequest>("WorkTime/Modify", Modify);
        Call<ExpenseModifyRequest>("WorkTime/ModifyExpense", (r, l) => ModifyExpense(r));
        Call<TravelTimeModifyRequest>("WorkTime/ModifyTravelTime", (r, l) => ModifyTravelTime(r));
        Call<WorkTimeCopyDayRequest>("WorkTime/CopyDay", CopyDay);
        Call<IsDateTodayRequest>("Helper/IsDateToday", (r, l) => new IsDateTodayResponse
        {
            IsToday = new DateTime(r.Year, r.Month, r.Day) == DateTime.Today, TodayYear = DateTime.Today.Year, TodayMonth = DateTime.Today.Month, TodayDay = DateTime.Today.Day
        });
        Call<ProjectListRequest>("Planification/ProjectsList", (r, l) => ProjectsList(r));
        Call<ProjectInfoRequest>("Planification/ProjectInfo", (r, l) => ProjectInfo(r));
        Call<ProjectCreateOrModifyRequest>("Planification/CreateOrModifyProject", (r, l) => CreateOrModifyProject(r));
        Call<ProjectCreateOrModifyRequest>("Planification/SaveCreateOrModifyProject", (r, l) => SaveProject(r));
        Call<GeolocalizationRequest>("Helper/Geolocalization", (r, l) => Geolocalization(r));
        Call<ValidationEmployeesRequest>("Validation/EmployeesForValidation", (r, l) => EmployeesForValidation(r));
        Call<ValidationDaysEntriesRequest>("Validation/DaysEntriesForEmployee", DaysForEmployee);
        Call<ValidationDayChangeRequest>("Validation/ValidationDayChange", (r, l) => ValidationDayChange(r));
        Call<ValidationDaysEntriesForCheckRequest>("Validation/DaysEntriesForEmployeeForCheck", RejectedDays);
        Call<ValidationAgainRequest>("Validation/ValidationAgain", (r, l) => ValidationAgain(r));
        Call<ValidationProjectsForPmRequest>("Validation/ProjectsForProjectManager", (r, l) => ProjectsForManager(r));
        Call<ProjectsForFurnitureRequest>("Furniture/ProjectsForFurnitures", (r, l) => ProjectsForFurniture(r));
        Call<FurnitureForProjectRequest>("Furniture/FurnituresForProject", (r, l) => FurnitureForProject(r));
        Call<FurnitureForProjectChangeRequest>("Furniture/ChangeFurnitureForProject", (r, l) => ChangeFurniture(r));
        Call<TimeClockParametersRequest>("TimeClock/Parameters", (r, l) => TimeClockParameters(r));
        Call<TimeClockServerTimeRequest>("TimeClock/ServerTime", (r, l) => new TimeClockServerTimeResponse { ServerTime = DateTime.Now });
    }
}
