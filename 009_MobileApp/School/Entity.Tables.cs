using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;

namespace MobileApp
{
    /// <summary>
    /// The local tables of the e-diary. Each row class is also the sync record of its table: its
    /// TableType and name give the server method ("User.Skud.get"), its rows come back as JSON.
    /// </summary>
    public partial class Entity
    {
        /// <summary>
        /// Monday to Sunday of the week that starts on the given date.
        /// </summary>
        public static IEnumerable<DateTime> GetWeek(DateTime monday)
        {
            for (int i = 0; i < 7; i++)
                yield return monday.Date.AddDays(i);
        }

        [Table("AppSetting")]
        public class AppSettings
        {
            [PrimaryKey]
            public string Title { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// One row per answered sync request: the method, whose data it was, when and how many rows.
        /// </summary>
        public class UpdateTableLog
        {
            [PrimaryKey, AutoIncrement]
            public int Id { get; set; }
            public string Method { get; set; }
            public int? UserId { get; set; }
            public DateTime Date { get; set; }
            public int Count { get; set; }
        }

        public class Logins : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public string Login { get; set; }
            public string Password { get; set; }
            public string Token { get; set; }
            public LoginType Type { get; set; }
            public string Email { get; set; }
            public string FIO { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public List<User> Children { get; set; }
        }

        public class LoginToUser
        {
            [PrimaryKey, AutoIncrement]
            public int Id { get; set; }
            public int LoginId { get; set; }
            public int UserId { get; set; }
        }

        public class User : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public string Surname { get; set; }
            public string FirstName { get; set; }
            public string Patronumic { get; set; }
            public int DepartmentId { get; set; }

            public string FIO => string.Join(" ", new[] { Surname, FirstName, Patronumic }.Where(x => !string.IsNullOrEmpty(x)));
            /// <summary>
            /// Initials, e.g. "ИП" for Иванов Пётр.
            /// </summary>
            public string FIOShort => (Surname?.Length > 0 ? Surname.Substring(0, 1) : "") + (FirstName?.Length > 0 ? FirstName.Substring(0, 1) : "");

            [Ignore, Newtonsoft.Json.JsonIgnore]
            public Logins Login { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public Department Department { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public List<Bill> Bills { get; set; } = new List<Bill>();

            /// <summary>
            /// Every stored user with its login (through LoginToUser), department and bills.
            /// </summary>
            public static async Task<List<User>> GetAllUser()
            {
                var users = await AppSetting.Get.dbClassAsync.Table<User>().ToListAsync();
                foreach (var user in users)
                    await user.Update();
                return users;
            }

            /// <summary>
            /// Rereads the user's login, department and bills from the local tables.
            /// </summary>
            public async Task Update()
            {
                var db = AppSetting.Get.dbClassAsync;
                var link = await db.Table<LoginToUser>().FirstOrDefaultAsync(x => x.UserId == Id);
                if (link != null)
                    Login = await db.Table<Logins>().FirstOrDefaultAsync(x => x.Id == link.LoginId);
                Department = await db.Table<Department>().FirstOrDefaultAsync(x => x.UserId == Id);
                Bills = await db.Table<Bill>().Where(x => x.UserId == Id).ToListAsync();
            }
        }

        public class Department : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int UserId { get; set; }
            public int InstituteId { get; set; }
            /// <summary>Name of the school.</summary>
            public string Title { get; set; }
            /// <summary>The pupil's class, e.g. "5 А".</summary>
            public string UserClass { get; set; }
            public string EducationPeriodTypeKeyWord { get; set; }
        }

        public class DepartmentGroup : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int DepartmentId { get; set; }
            public int UserId { get; set; }
            public string Title { get; set; }
            public DateTime? EndDate { get; set; }
        }

        public class Period : APISync
        {
            public override APITableType TableType => APITableType.Department;

            [PrimaryKey]
            public int Id { get; set; }
            public int DepartmentId { get; set; }
            public string Title { get; set; }
            /// <summary>Number of the period in its year, "1" to "4".</summary>
            public string ShortTitle { get; set; }
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            public string EducationPeriodTypeKeyword { get; set; }
        }

        public class Bill : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int UserId { get; set; }
            /// <summary>Account number.</summary>
            public string Num { get; set; }
            /// <summary>"Buffet" or "Diningroom".</summary>
            public string BillType { get; set; }
            public double Balance { get; set; }

            public Entity.BillType Type() => BillType == nameof(Entity.BillType.Diningroom) ? Entity.BillType.Diningroom : Entity.BillType.Buffet;

            public string GetTitle() => Type() == Entity.BillType.Diningroom ? "Столовая" : "Буфет";

            /// <summary>
            /// Moves sum from this bill to the bill toBillId ("bill.transfer"); after a transfer the
            /// bills of the pupil are loaded again. Null when the server cannot be asked.
            /// </summary>
            public async Task<Infoobmen.BasicResponse> Transfer(int toBillId, string sum)
            {
                var db = AppSetting.Get.dbClassAsync;
                var link = await db.Table<LoginToUser>().FirstOrDefaultAsync(x => x.UserId == UserId);
                var login = link == null ? null : await db.Table<Logins>().FirstOrDefaultAsync(x => x.Id == link.LoginId);
                if (login?.Token == null)
                    return null;
                var response = await Infoobmen.DataSender.GetApiData(AppSetting.stringConnection + "bill.transfer/?token=" + login.Token + "&billId=" + Id + "&toBillId=" + toBillId + "&sum=" + Uri.EscapeDataString(sum));
                if (response?.Action.APIStatus != null && !response.Action.isHasError)
                    await AppSetting.Get.UpdateTable(new Bill(), new Dictionary<string, string> { { "userId", UserId.ToString() }, { "token", login.Token } }, UserId);
                return response;
            }
        }

        public class Skud : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int UserId { get; set; }
            public DateTime DateTime { get; set; }
            /// <summary>"Entrance" or "Exit".</summary>
            public string TypeKeyword { get; set; }
        }

        public class DayType : APISync
        {
            public override APITableType TableType => APITableType.Dictionary;

            [PrimaryKey]
            public int Id { get; set; }
            public string Keyword { get; set; }
            public string Title { get; set; }
        }

        public class MarkTypeValue : APISync
        {
            public override APITableType TableType => APITableType.Dictionary;

            [PrimaryKey]
            public int Id { get; set; }
            public string Title { get; set; }
        }

        public class MarkResultType : APISync
        {
            public override APITableType TableType => APITableType.Dictionary;

            [PrimaryKey]
            public int Id { get; set; }
            public string Keyword { get; set; }
            public string Title { get; set; }
        }

        public class DirectionType : APISync
        {
            public override APITableType TableType => APITableType.Dictionary;

            [PrimaryKey]
            public int Id { get; set; }
            public string Keyword { get; set; }
            public string Title { get; set; }
        }

        public class Discipline : APISync
        {
            public override APITableType TableType => APITableType.Department;

            [PrimaryKey]
            public int Id { get; set; }
            public string Title { get; set; }
        }

        public class InstituteToDiscipline : APISync
        {
            public override APITableType TableType => APITableType.Department;

            [PrimaryKey]
            public int Id { get; set; }
            public int InstituteId { get; set; }
            public int DisciplineId { get; set; }
            public bool Active { get; set; }
        }

        public class DisciplineToPeriod : APISync
        {
            public override APITableType TableType => APITableType.Department;

            [PrimaryKey]
            public int Id { get; set; }
            public int DisciplineId { get; set; }
            public int PeriodId { get; set; }
        }

        /// <summary>
        /// A lesson slot of the day: the general times, and own times for Tuesday to Friday where
        /// those differ.
        /// </summary>
        public class Bell : APISync
        {
            public override APITableType TableType => APITableType.Department;

            [PrimaryKey]
            public int Id { get; set; }
            /// <summary>E.g. "1 урок".</summary>
            public string Title { get; set; }
            public TimeSpan? StartTime { get; set; }
            public TimeSpan? EndTime { get; set; }
            public TimeSpan? StartDateTuesday { get; set; }
            public TimeSpan? EndDateTuesday { get; set; }
            public TimeSpan? StartDateWednesday { get; set; }
            public TimeSpan? EndDateWednesday { get; set; }
            public TimeSpan? StartDateThursday { get; set; }
            public TimeSpan? EndDateThursday { get; set; }
            public TimeSpan? StartDateFriday { get; set; }
            public TimeSpan? EndDateFriday { get; set; }
        }

        public class Room : APISync
        {
            public override APITableType TableType => APITableType.Department;

            [PrimaryKey]
            public int Id { get; set; }
            public string Title { get; set; }
        }

        public class Teacher : APISync
        {
            public override APITableType TableType => APITableType.Department;

            [PrimaryKey]
            public int Id { get; set; }
            public string FIO { get; set; }

            /// <summary>
            /// Surname and initials, e.g. "Иванова А. П." for Иванова Анна Петровна.
            /// </summary>
            public string FIOShort
            {
                get
                {
                    var parts = (FIO ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    return string.Join(" ", parts.Select((p, i) => i == 0 ? p : p.Substring(0, 1) + "."));
                }
            }
        }

        public class Lesson : APISync
        {
            public override APITableType TableType => APITableType.Department;

            [PrimaryKey]
            public int Id { get; set; }
            public int DepartmentId { get; set; }
            public int DisciplineId { get; set; }
            public int TeacherId { get; set; }
            public int? BellId { get; set; }
            public int? DepartmentGroupId { get; set; }
            public int? PeriodId { get; set; }
            public DateTime DateTime { get; set; }
            public string Theme { get; set; }
            public string HomeWork { get; set; }
            /// <summary>Links and notes the teacher gave for the lesson.</summary>
            public string Materials { get; set; }
            /// <summary>Form of the lesson: 0 in class, 1 to 4 kinds of distance learning.</summary>
            public int? FormType { get; set; }
            public bool? IsLoadHomework { get; set; }
            public bool Active { get; set; }

            [Ignore, Newtonsoft.Json.JsonIgnore]
            public List<MarkValue> Mark { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public Bell Bell { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public Discipline Discipline { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public Period Period { get; set; }

            /// <summary>
            /// A count of lessons in words: 1 урок, 2 урока, 5 уроков, 11 уроков, 21 урок.
            /// </summary>
            public static string GetTitleCount(int count)
            {
                int n = Math.Abs(count) % 100;
                if (n >= 11 && n <= 14)
                    return count + " уроков";
                switch (n % 10)
                {
                    case 1: return count + " урок";
                    case 2:
                    case 3:
                    case 4: return count + " урока";
                    default: return count + " уроков";
                }
            }
        }

        public class MarkValue : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int UserId { get; set; }
            public int LessonId { get; set; }
            public int? TeacherId { get; set; }
            /// <summary>The mark itself (1 to 5).</summary>
            public int MarkTypeValueId { get; set; }
            public string Comment { get; set; }
            public bool Active { get; set; }
            public DateTime CreatedDate { get; set; }
            public DateTime? MarkUploadDate { get; set; }
        }

        public class MarkResult : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int UserId { get; set; }
            public int InstituteToDisciplineId { get; set; }
            public int? PeriodId { get; set; }
            public int MarkTypeValueId { get; set; }
            public string MarkResultTypeKeyword { get; set; }
            public bool Active { get; set; }
            public DateTime CreatedDate { get; set; }

            [Ignore, Newtonsoft.Json.JsonIgnore]
            public int DisciplineId { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public MarkResultType MarkResultType { get; set; }
        }

        public class Presence : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int UserId { get; set; }
            public int LessonId { get; set; }
            public int DisciplineId { get; set; }
            public DateTime Date { get; set; }
            /// <summary>The mark of absence, e.g. "Н" (absent) or "Б" (ill).</summary>
            public string Value { get; set; }
        }

        public class Schedule : APISync
        {
            public override APITableType TableType => APITableType.Department;

            [PrimaryKey]
            public int Id { get; set; }
            public int DepartmentId { get; set; }
            public int? DepartmentGroupId { get; set; }
            public int InstituteToDisciplineId { get; set; }
            public int? BellId { get; set; }
            public int? RoomId { get; set; }
            public int? TeacherId { get; set; }
            public int? PeriodId { get; set; }
            /// <summary>Day of the week, 1 Monday to 7 Sunday.</summary>
            public int DayOrder { get; set; }
            public bool Active { get; set; }

            [Ignore, Newtonsoft.Json.JsonIgnore]
            public Bell Bell { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public InstituteToDiscipline InstituteToDiscipline { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public Room Room { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public Period Period { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public Discipline Discipline { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public Teacher Teacher { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public DepartmentGroup DepartamentGroup { get; set; }
        }

        /// <summary>
        /// A schedule slot in one numbered week of its period; DateTime, Schedule and Lesson are
        /// worked out on the phone.
        /// </summary>
        public class ScheduleToWeek : APISync
        {
            public override APITableType TableType => APITableType.Department;

            [PrimaryKey]
            public int Id { get; set; }
            public int ScheduleId { get; set; }
            public int EducationPeriodWeekNumber { get; set; }
            public int InstituteToDisciplineId { get; set; }
            public bool Active { get; set; }

            [Ignore, Newtonsoft.Json.JsonIgnore]
            public DateTime DateTime { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public Schedule Schedule { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public Lesson Lesson { get; set; }
        }

        /// <summary>
        /// A marked day of the school calendar (holiday, day off…) for a school or one class.
        /// </summary>
        public class Calendar : APISync
        {
            public override APITableType TableType => APITableType.Department;

            [PrimaryKey]
            public int Id { get; set; }
            public int InstituteId { get; set; }
            public int? DepartmentId { get; set; }
            public DateTime CalendarDate { get; set; }
            public string DateTypeKeyword { get; set; }

            [Ignore, Newtonsoft.Json.JsonIgnore]
            public DayType DayType { get; set; }
        }

        public class FoodTransaction : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int UserId { get; set; }
            /// <summary>The card paid with (a buffet purchase); null for a recorded meal.</summary>
            public int? CardId { get; set; }
            /// <summary>0 for a buffet purchase, else the canteen menu.</summary>
            public int MenuId { get; set; }
            public double Sum { get; set; }
            public double Subsidy { get; set; }
            public DateTime ProcessingDate { get; set; }
            public DateTime? CreatedDate { get; set; }
            public bool Active { get; set; }

            /// <summary>
            /// The date the meal or purchase took place: the processing date, or the creation date
            /// where the transaction is not processed yet.
            /// </summary>
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public DateTime GetCorrectDate => ProcessingDate != default ? ProcessingDate : CreatedDate ?? default;
        }

        public class BillReplenishment : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int UserId { get; set; }
            public double Sum { get; set; }
            public DateTime CreatedDate { get; set; }
            /// <summary>BillReplishmentTransaction, CancelTransaction, ErrorReplishment or TransferReplishment.</summary>
            public string TransactionTypeKeyword { get; set; }
        }

        /// <summary>
        /// The payment-service keys of the pupil's school, one per bill type.
        /// </summary>
        public class KshpHash : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int UserId { get; set; }
            public string Buffet { get; set; }
            public string Diningroom { get; set; }
        }

        public class News : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int NewsId { get; set; }
            public int? UserId { get; set; }
            public string Title { get; set; }
            public string TextContent { get; set; }
            public DateTime StartDate { get; set; }
            public int Visible { get; set; }
            /// <summary>1 for news meant for parents only.</summary>
            public int IsParent { get; set; }

            /// <summary>The start of the text for the news list (up to 150 characters).</summary>
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public string ShortContent => TextContent == null || TextContent.Length <= 150 ? TextContent : TextContent.Substring(0, 150) + "…";

            /// <summary>
            /// One news item reaches every child it is meant for, so the local Id is made from the
            /// news and the child (Push.GetNewIdForNews).
            /// </summary>
            public override Task<Infoobmen.UpdateTableResponse> InserOrUpdateJSON(APISync obj, string str, bool first = false)
            {
                var rows = Newtonsoft.Json.JsonConvert.DeserializeObject<List<News>>(str ?? "", converters) ?? new List<News>();
                foreach (var row in rows)
                    row.Id = Push.GetNewIdForNews(row.NewsId, row.UserId ?? 0);
                return base.InserOrUpdateJSON(obj, Newtonsoft.Json.JsonConvert.SerializeObject(rows), first);
            }
        }

        public class Chat : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int UserId { get; set; }
            public int PeerId { get; set; }
            public string PeerFIO { get; set; }
            public int LastMessageId { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public CMessage LastMessage { get; set; }
            [Ignore, Newtonsoft.Json.JsonIgnore]
            public int NotReadCount { get; set; }
        }

        public class CMessage : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int ChatId { get; set; }
            public int SenderId { get; set; }
            public string Text { get; set; }
            public DateTime SendDate { get; set; }
            /// <summary>"Unread" or "Readed".</summary>
            public string Type { get; set; }
        }

        public class Subscribe : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int UserId { get; set; }
            public DateTime? StartDate { get; set; }
            public DateTime? StopDate { get; set; }
            /// <summary>The subscription renews itself at StopDate.</summary>
            public bool Extend { get; set; }
        }

        /// <summary>
        /// Which notifications a child's events raise on the phone.
        /// </summary>
        public class NotifySettings
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int UserId { get; set; }
            public bool SkudNotify { get; set; }
            public bool MarkValueNotify { get; set; }
            public bool BillNotify { get; set; }
            public bool HomeworkNotify { get; set; }
            public bool MessageNotify { get; set; }
            public bool NewsNotify { get; set; }
            public bool Active { get; set; }
        }

        /// <summary>
        /// A file a pupil attached to a lesson's homework.
        /// </summary>
        public class UserFiles : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int UserId { get; set; }
            public int LessonId { get; set; }
            public string Title { get; set; }
            /// <summary>The extension with its dot, e.g. ".pdf".</summary>
            public string Type { get; set; }
            public bool Active { get; set; }
        }

        /// <summary>
        /// A file a teacher attached to a lesson.
        /// </summary>
        public class TeacherFiles : APISync
        {
            public override APITableType TableType => APITableType.Teacher;

            [PrimaryKey]
            public int Id { get; set; }
            public int LessonId { get; set; }
            public string Title { get; set; }
            /// <summary>The extension with its dot, e.g. ".pdf".</summary>
            public string Type { get; set; }
            public bool Active { get; set; }
        }

        /// <summary>
        /// The pupil's card of the school payment system.
        /// </summary>
        public class Card : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int UserId { get; set; }
            public string CardNumber { get; set; }
        }

        /// <summary>
        /// A late arrival at a lesson.
        /// </summary>
        public class Late : APISync
        {
            [PrimaryKey]
            public int Id { get; set; }
            public int UserId { get; set; }
            public int LessonId { get; set; }
            public int? Minutes { get; set; }
            public bool Active { get; set; }
        }

        public partial class Push
        {
            public override APITableType TableType => APITableType.Push;

            public int Id { get; set; }
            public int? UserId { get; set; }
            public string Type { get; set; }
            public int? DepartmentId { get; set; }

            /// <summary>
            /// The local Id of a news item for a child: the news id and the child's id (its last
            /// three digits), e.g. news 57 for child 1204 gives 57204.
            /// </summary>
            public static int GetNewIdForNews(int newsId, int userId)
            {
                return newsId * 1000 + userId % 1000;
            }

            /// <summary>
            /// With check set, id is the news id of a push: -1 when the child already has that news
            /// (nothing to do), else 0 (fetch it). Without, id is a local news Id: the news id it
            /// stands for (the lastId to ask the server from), or 0 when the child has none stored.
            /// </summary>
            public static async Task<int> GetNewsId(int? id, int? userId, bool check = false)
            {
                var db = AppSetting.Get.dbClassAsync;
                if (check)
                    return await db.Table<News>().FirstOrDefaultAsync(x => x.NewsId == id && x.UserId == userId) != null ? -1 : 0;
                return (await db.Table<News>().FirstOrDefaultAsync(x => x.Id == id && x.UserId == userId))?.NewsId ?? 0;
            }

            /// <summary>
            /// A Push reply is a list of events, not rows to store: it is handled by UpdateTableResponse.
            /// </summary>
            public override Task<Infoobmen.UpdateTableResponse> InserOrUpdateJSON(APISync obj, string str, bool first = false)
            {
                return UpdateTableResponse(str);
            }
        }
    }
}
