// Stand-in for the school e-diary's back end: the rows of its tables as the app's sync reads them
// (one class per table the app names in its "{Group}.{Table}.get" methods, with the fields the app's tables hold).
using System.Text.Json.Serialization;

namespace SchoolServer;

public interface IRow { int Id { get; } }

public interface IPupilRow : IRow { int UserId { get; } }

public class Logins : IRow
{
    public int Id { get; set; }
    [JsonIgnore] public string Login { get; set; }
    [JsonIgnore] public string Password { get; set; }
    [JsonIgnore] public List<int> Pupils { get; set; } = new();
    public string Token { get; set; }
    /// <summary>0 a pupil's own login, 1 a parent's.</summary>
    public int Type { get; set; }
    public string Email { get; set; }
    public string FIO { get; set; }
}

public class User : IRow
{
    public int Id { get; set; }
    public string Surname { get; set; }
    public string FirstName { get; set; }
    public string Patronumic { get; set; }
    public int DepartmentId { get; set; }
    [JsonIgnore] public string FIO => $"{Surname} {FirstName} {Patronumic}";
}

/// <summary>A class of the school as one pupil's "Department" row.</summary>
public class Department
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public int InstituteId { get; set; }
    public string Title { get; set; }
    public string UserClass { get; set; }
    public string EducationPeriodTypeKeyWord { get; set; }
}

public class Period : IRow
{
    public int Id { get; set; }
    public int DepartmentId { get; set; }
    public string Title { get; set; }
    public string ShortTitle { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public string EducationPeriodTypeKeyword { get; set; }
}

public record Discipline(int Id, string Title) : IRow;

public record InstituteToDiscipline(int Id, int InstituteId, int DisciplineId, bool Active) : IRow;

public record Bell(int Id, string Title, TimeSpan StartTime, TimeSpan EndTime) : IRow;

public record Room(int Id, string Title) : IRow;

public record Teacher(int Id, string FIO) : IRow;

public record DayType(int Id, string Keyword, string Title) : IRow;

public record MarkTypeValue(int Id, string Title) : IRow;

public record MarkResultType(int Id, string Keyword, string Title) : IRow;

public class Lesson : IRow
{
    public int Id { get; set; }
    public int DepartmentId { get; set; }
    public int DisciplineId { get; set; }
    public int TeacherId { get; set; }
    public int BellId { get; set; }
    public int PeriodId { get; set; }
    public DateTime DateTime { get; set; }
    public string Theme { get; set; }
    public string HomeWork { get; set; }
    public bool IsLoadHomework { get; set; }
    public bool Active { get; set; } = true;
}

public class Schedule : IRow
{
    public int Id { get; set; }
    public int DepartmentId { get; set; }
    public int InstituteToDisciplineId { get; set; }
    public int BellId { get; set; }
    public int RoomId { get; set; }
    public int TeacherId { get; set; }
    public int PeriodId { get; set; }
    /// <summary>1 Monday … 7 Sunday.</summary>
    public int DayOrder { get; set; }
    public bool Active { get; set; } = true;
}

public record ScheduleToWeek(int Id, int ScheduleId, int EducationPeriodWeekNumber, int InstituteToDisciplineId, bool Active) : IRow;

public record Calendar(int Id, int InstituteId, int? DepartmentId, DateTime CalendarDate, string DateTypeKeyword) : IRow;

public record MarkValue(int Id, int UserId, int LessonId, int TeacherId, int MarkTypeValueId, bool Active, DateTime CreatedDate) : IPupilRow;

public record MarkResult(int Id, int UserId, int InstituteToDisciplineId, int PeriodId, int MarkTypeValueId, string MarkResultTypeKeyword, bool Active, DateTime CreatedDate) : IPupilRow;

public record Presence(int Id, int UserId, int LessonId, int DisciplineId, DateTime Date, string Value) : IPupilRow;

public record Skud(int Id, int UserId, DateTime DateTime, string TypeKeyword) : IPupilRow;

public class Bill : IPupilRow
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string Num { get; set; }
    /// <summary>"Buffet" or "Diningroom".</summary>
    public string BillType { get; set; }
    public double Balance { get; set; }
}

/// <summary>A canteen charge: MenuId 0 a buffet purchase (paid with the card), else a meal of the dining room's menu.</summary>
public record FoodTransaction(int Id, int UserId, int? CardId, int MenuId, double Sum, double Subsidy, DateTime ProcessingDate, DateTime CreatedDate, bool Active) : IPupilRow;

/// <summary>Money put on (or, negative, taken from) a bill; BillId is the server's, the app does not read it.</summary>
public record BillReplenishment(int Id, int UserId, int BillId, double Sum, DateTime CreatedDate, string TransactionTypeKeyword) : IPupilRow;

public record KshpHash(int Id, int UserId, string Buffet, string Diningroom) : IPupilRow;

public record Card(int Id, int UserId, string CardNumber) : IPupilRow;

public record Subscribe(int Id, int UserId, DateTime StartDate, DateTime StopDate, bool Extend) : IPupilRow;

public record News(int NewsId, string Title, string TextContent, DateTime StartDate, int Visible, int IsParent);

public class Chat : IPupilRow
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public int PeerId { get; set; }
    public string PeerFIO { get; set; }
    public int LastMessageId { get; set; }
}

public record CMessage(int Id, int ChatId, int SenderId, string Text, DateTime SendDate, string Type) : IRow;

public class UserFiles : IPupilRow
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public int LessonId { get; set; }
    public string Title { get; set; }
    public string Type { get; set; }
    public bool Active { get; set; } = true;
    [JsonIgnore] public byte[] Content { get; set; }
}

public record TeacherFiles(int Id, int LessonId, string Title, string Type, bool Active, [property: JsonIgnore] byte[] Content) : IRow;

/// <summary>An event the phone is told about when it asks "Push.Push.get": the new row's id, whose it is and its table.</summary>
public record Push(int Id, int UserId, string Type, int? DepartmentId);
