/*
 * Turns pushed server records into local data refreshes and notifications for each child account.
 * UpdateTableResponse loads users, logins, subscriptions and settings from the local SQLite tables
 * and parses the JSON string into Push items. For each item it compares the pushed id with the
 * child's highest stored id for that table, fetches newer rows through AppSetting.Get.UpdateTable
 * and appends message text to per-type lists keyed by user id. It then checks subscriptions, may
 * post renewal reminders, and turns the collected text into notifications. A call made while the
 * static UpdateBusy flag is set skips its work, and the two comparers give Id-only equality for
 * finding new rows.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Linq.Expressions;

namespace MobileApp
{
    public partial class Entity
    {
        public partial class Push : APISync, IUpdateTableResponse
        {
            /// <summary>
            /// Processes the pushed JSON in str and returns a response whose result list is empty
            /// in every case. The real work is done through side effects on the local tables and on
            /// posted notifications. str has to deserialize to a list of Push, since the loop casts
            /// the parsed object to List&lt;Push&gt;.
            /// </summary>
            public async Task<Infoobmen.UpdateTableResponse> UpdateTableResponse(string str, int? userId = null)
            {
                // The local rows are read once here, before any fetch. The lookups below against
                // allLogins, allUser, subscribes and appSettings therefore see the state at the
                // start of the call, not rows written during it.
                Logins[] allLogins = await AppSetting.Get.dbClassAsync.Table<Logins>().ToArrayAsync();

                List<LoginToUser> loginsToUsers = await AppSetting.Get.dbClassAsync.Table<LoginToUser>().ToListAsync();
                User[] allUser = await AppSetting.Get.dbClassAsync.Table<User>().ToArrayAsync();
                Subscribe[] subscribes = await AppSetting.Get.dbClassAsync.Table<Subscribe>().ToArrayAsync();
                AppSettings[] appSettings = await AppSetting.Get.dbClassAsync.Table<AppSettings>().ToArrayAsync();
                Department[] departments = await AppSetting.Get.dbClassAsync.Table<Department>().ToArrayAsync();
                for (int i = 0; i < allUser.Length; i++)
                {
                    // Each user needs a LoginToUser row, because LoginId is read straight from the
                    // match. The login found by that id is attached to the user so that later
                    // steps can read user.Login.Token.
                    int loginId = loginsToUsers.FirstOrDefault(x => x.UserId == allUser[i].Id).LoginId;
                    allUser[i].Login = allLogins.FirstOrDefault(x => x.Id == loginId);
                    if (departments != null)
                    {
                        // The department whose UserId matches is attached; it stays null when the
                        // user has none.
                        allUser[i].Department = departments.FirstOrDefault(x => x.UserId == allUser[i].Id);
                    }
                }
                // Builds the type List<Push> by reflection and hands it to Json.NET. The instance
                // created by Activator only supplies its type, so the result is a List<Push>
                // parsed from str, which must be a JSON array of Push objects.
                var listType = typeof(List<>).MakeGenericType(new[] { new Push().GetType() });
                var receivedPushes = JsonConvert.DeserializeObject(str,
                       Activator.CreateInstance(listType).GetType());

                // These lists are loaded before the loop and serve only to find discipline titles
                // for mark lines, so lessons requested inside the MarkValue case are not in them.
                List<Lesson> lessons = await AppSetting.Get.dbClassAsync.Table<Lesson>().ToListAsync();
                List<InstituteToDiscipline> instituteToDisciplines = await AppSetting.Get.dbClassAsync.Table<InstituteToDiscipline>().ToListAsync();
                List<Discipline> disciplines = await AppSetting.Get.dbClassAsync.Table<Discipline>().ToListAsync();

                // One accumulator per notification kind. Each entry pairs a user id (field1) with
                // message text (field2). A user may get several entries in one list, and after the
                // loop each entry with more than two characters becomes its own notification.
                List<Models.ObjTwoField<int, string>> markValues = new List<Models.ObjTwoField<int, string>>();
                List<Models.ObjTwoField<int, string>> markResults = new List<Models.ObjTwoField<int, string>>();
                List<Models.ObjTwoField<int, string>> newss = new List<Models.ObjTwoField<int, string>>();
                List<Models.ObjTwoField<int, string>> skuds = new List<Models.ObjTwoField<int, string>>();
                List<Models.ObjTwoField<int, string>> foods = new List<Models.ObjTwoField<int, string>>();
                List<Models.ObjTwoField<int, string>> repls = new List<Models.ObjTwoField<int, string>>();
                List<Models.ObjTwoField<int, string>> tChats = new List<Models.ObjTwoField<int, string>>();

                // A call that finds UpdateBusy already set skips the whole loop and all
                // notifications, then returns the empty response, so the pushes in str are
                // dropped. The flag is set before the first await and cleared only after the
                // notifications are queued.
                if (!AppSetting.UpdateBusy)
                {
                    AppSetting.UpdateBusy = true;
                    try
                    {
                        // Items are handled one by one in the order they were sent. An exception
                        // not caught inside a case leaves this loop and skips the remaining items,
                        // but the notification pass below still runs with whatever text was
                        // collected.
                        foreach (Push item in (List<Push>)receivedPushes)
                        {
                            // Recomputed for every push item, since earlier items write new rows.
                            // Each row gives a child's highest stored id for one table, labelled
                            // by type. For Cmessage rows, DepartmentId carries the unread count of
                            // that chat. The rows are taken by user and by the pushed type where
                            // they are used below.
                            var pushes = await AppSetting.Get.dbClassAsync.QueryAsync<Push>("Select userId,Max(Id)as Id,'Skud' as type,null as DepartmentId from skud group by UserId union SELECT ch.UserId, Max(msg.Id)AS Id, 'Cmessage', cm.c FROM CMessage msg left join Chat ch on ch.Id = msg.ChatId left join (Select count(*) as c, ChatId from CMessage where Type='Unread' group by ChatId) cm on msg.ChatId = cm.ChatId  group by msg.ChatId  union Select userId,Max(Id),'MarkValue',null from MarkValue group by UserId union Select userId,Max(Id),'MarkResult',null from MarkResult group by UserId union Select userId,Max(Id),'FoodTransaction',null from FoodTransaction group by UserId union Select userId,Max(Id),'BillReplenishment',null from BillReplenishment group by UserId union select userId,MAX(id),'News',null from news where userId is not null group by(userId)");

                            // News has its own path. When that path fetches, it ends with
                            // continue. In every other case control falls through to the shared
                            // check below, where no switch case matches News, so only the token is
                            // read.
                            if (item.Type == "News")
                            {
                                try
                                {
                                    // GetNewsId decides how this item goes on: -1 skips the item
                                    // entirely, 0 enters the fetch below, and any other value
                                    // drops to the shared code after the try.
                                    int nId = await GetNewsId(item.Id, item.UserId, true);
                                    if (nId == -1) continue;
                                    if (nId == 0)
                                    {
                                        item.Id = GetNewIdForNews(item.Id, (int)item.UserId); // Неполное обновление - последний получаемый id меняется методом, не запрос

                                        // The child's login token, or an empty string when the
                                        // login has no token; the child must have a linked login
                                        // here.
                                        string token = allUser.FirstOrDefault(x => x.Id == item.UserId).Login.Token ?? "";
                                        // The News row of this user gives the highest stored
                                        // news Id, and 0 is used when there is none.
                                        Push pMax = pushes.FirstOrDefault(p => p.UserId == item.UserId && p.Type == item.Type);
                                        int pMaxId = pMax?.Id ?? 0;
                                        // Only a pushed id above the stored maximum starts a
                                        // fetch. For example, a stored maximum of 40 with a pushed
                                        // id of 42 fetches, while a pushed id of 40 falls through
                                        // without a fetch.
                                        if (pMaxId < item.Id)
                                        {
                                            // At most one news entry is kept per child, so every
                                            // news item for the same child appends to the same
                                            // text.
                                            if (!newss.Any(x => x.field1 == item.UserId))
                                            {
                                                newss.Add(new Models.ObjTwoField<int, string>((int)item.UserId, ""));
                                            }
                                            Models.ObjTwoField<int, string> objTF = newss.First(p => p.field1 == item.UserId);

                                            // The lastId sent to the server comes from GetNewsId
                                            // applied to the stored maximum, not from pMaxId
                                            // itself.
                                            int lastId = await GetNewsId(pMaxId, item.UserId);
                                            // Stored news is read before the request so that the
                                            // comparison below measures what the fetch added.
                                            var storedNews = AppSetting.Get.dbClass.Table<News>().Where(m => m.UserId == item.UserId).ToList();
                                            var responseNews = await AppSetting.Get.UpdateTable(new News(), new Dictionary<string, string>{ {"childId", item.UserId.ToString()}, { "token", token },{ "lastId", lastId.ToString() } },item.UserId, true);
                                            var newsResults = responseNews.result;
                                            var fetchedNews = newsResults.Cast<News>().ToList();

                                            // NewsComparer matches by Id only, so addedNews holds
                                            // fetched items whose Id was not stored before. An
                                            // item with a known Id but changed content is not
                                            // counted.
                                            var addedNews = fetchedNews.Except(storedNews, new NewsComparer()).ToList();
                                            if (newsResults != null && addedNews.Count != 0)
                                            {
                                                // The title is read from the local row whose Id
                                                // equals item.Id, the value GetNewIdForNews
                                                // returned. That row must exist for Title to be
                                                // read.
                                                string newsTitle = AppSetting.Get.dbClass.Table<News>().FirstOrDefault(d => d.Id == item.Id).Title;

                                                if (addedNews.Count > 1)
                                                {
                                                    // The count shown is the whole fetched list
                                                    // (newsResults.Count), not just the new items. For example,
                                                    // 5 fetched with 2 new gives "5 шт.".
                                                    objTF.field2 += "Новые новости: " + newsResults.Count + " шт.\n";
                                                }
                                                else if (addedNews.Count == 1)
                                                {
                                                    // The date shown comes from the first fetched item,
                                                    // newsResults[0], while the title comes from the row
                                                    // matched by item.Id.
                                                    News ln = (newsResults[0] as News);
                                                    objTF.field2 += "[" + ln.StartDate.ToString("dd.MM.yyyy") + "] Новости: \n" + newsTitle + "\n";
                                                }
                                            }
                                            // Ends handling of this item so the shared check below
                                            // does not run for it.
                                            continue;
                                        }
                                    }
                                }
                                catch { }
                            }
                            // Used by every type below. pMAX is the highest id stored for this
                            // child in the table of the pushed type, or 0 when the child has no
                            // row there yet. The ?. never applies because Where never returns null.
                            IEnumerable<Push> pushsIE = pushes.Where(p => p.UserId == item.UserId && p.Type == item.Type);
                            // For Cmessage the query yields one row per chat, so several rows may
                            // match and Max takes the highest id across all of the child's chats.
                            // The other tables give one row per child.
                            int pMAX = pushsIE?.Max(y => (int?)y.Id) ?? 0;
                            // A pushed id above pMAX means the server holds rows the device has
                            // not stored. MarkValue goes on even when it does not, because that
                            // case fetches the child's full mark list without a lastId and finds
                            // changes by comparison.
                            if (pMAX < item.Id || item.Type == "MarkValue")
                            {
                                // Token of the child's linked login, sent with most requests
                                // below. The Lesson and Bill requests instead use a token looked
                                // up again through LoginToUser and Logins.
                                string token = allUser.FirstOrDefault(x => x.Id == item.UserId).Login.Token;
                                switch (item.Type)
                                {
                                    case "Skud":
                                        {
                                            // One pass entry per child; later Skud items for the
                                            // same child append to it.
                                            if (!skuds.Any(x => x.field1 == item.UserId))
                                            {
                                                skuds.Add(new Models.ObjTwoField<int, string>((int)item.UserId, ""));
                                            }

                                            // lastId is the child's highest stored pass id. The
                                            // server is asked for records after it.
                                            var response = await AppSetting.Get.UpdateTable(new Skud(), new Dictionary<string, string>() { { "userId", item.UserId.ToString() }, { "token", token }, { "lastId", pushes.FirstOrDefault(p => p.UserId == item.UserId && p.Type == item.Type)?.Id.ToString() ?? "0" } }, item.UserId, true);

                                            // A null result leaves the child's pass entry empty,
                                            // so nothing is posted for it.
                                            List<APISync> results = response.result;

                                            if (results != null)
                                            {
                                                List<Skud> dResult = new List<Skud>();
                                                results.ForEach(x =>
                                                {
                                                    dResult.Add(x as Skud);
                                                });

                                                // Passes are sorted newest first and grouped by the
                                                // exact tick count of DateTime, keeping the first of
                                                // each group, so passes sharing one timestamp count
                                                // once. For example, three passes at 08:00:00,
                                                // 08:00:00 and 15:30:00 leave two.
                                                dResult = dResult.OrderByDescending(a => a.DateTime).ToLookup(p => p.DateTime.Ticks).Select(coll => coll.First()).ToList();

                                                            // The response's own result list is emptied and
                                                            // refilled with the de-duplicated passes. The counts
                                                            // below, and any later reader of response.result,
                                                            // see only those.
                                                            results.Clear();
                                                            dResult.ForEach(x =>
                                                            {
                                                                results.Add(x);
                                                            });

                                                // Several passes give one summary line with the
                                                // newest date and the count. A single pass gives its
                                                // date, direction and time. TypeKeyword "Exit" reads
                                                // as an exit, and any other keyword reads as an
                                                // entry.
                                                if (results.Count > 1)
                                                {
                                                    Skud maxSkud = results.Cast<Skud>().OrderByDescending(x => x.DateTime).FirstOrDefault();
                                                    skuds.First(f => f.field1 == item.UserId).field2 += "[..." + maxSkud.DateTime.ToString("dd.MM.yyyy") + "] Новые проходы " + results.Count + " шт.\n";
                                                }
                                                else if (results.Count == 1)
                                                {
                                                    Skud skud = (Skud)results[0];
                                                    skuds.First(f => f.field1 == item.UserId).field2 += "[" + skud.DateTime.ToString("dd.MM.yyyy") + "] Скуд: " + (skud.TypeKeyword == "Exit" ? "Выход в " : "Вход в ") + skud.DateTime.ToString("HH:mm") + "\n";
                                                }
                                            }
                                        }
                                        break;

                                    case "MarkValue":
                                        {
                                            // The token for the lesson request is found again
                                            // through LoginToUser and Logins. The child needs a
                                            // LoginToUser row and a Department row for the reads
                                            // below.
                                            int lId = AppSetting.Get.dbClass.Table<LoginToUser>().FirstOrDefault(f => f.UserId == item.UserId).LoginId;
                                            string lToken = (await AppSetting.Get.dbClassAsync.Table<Logins>().FirstOrDefaultAsync(f => f.Id == lId))?.Token;

                                            var disId = (await AppSetting.Get.dbClassAsync.Table<Department>().FirstOrDefaultAsync(f => f.UserId == item.UserId)).Id;
                                            // Lesson rows are requested for the child's
                                            // department, using the Department row's Id. The mark
                                            // lines below read lesson dates from the local Lesson
                                            // table by LessonId, and each mark they touch needs a
                                            // matching lesson there.
                                            var response = await AppSetting.Get.UpdateTable(new Lesson(), new Dictionary<string, string>() { { "token", lToken }, { "departmentId", disId.ToString() } });

                                            if (!markValues.Any(x => x.field1 == item.UserId))
                                            {
                                                markValues.Add(new Models.ObjTwoField<int, string>((int)item.UserId, ""));
                                            }
                                            Models.ObjTwoField<int, string> objTF = markValues.First(p => p.field1 == item.UserId);

                                            // Stored marks are read before the mark request so the
                                            // comparison below measures what the request changed.
                                            var storedMarks = (await AppSetting.Get.dbClassAsync.Table<MarkValue>().Where(m => m.UserId == item.UserId).ToListAsync()).ToList();

                                            // No lastId is sent, so the server's whole mark list
                                            // for the child comes back and is compared with the
                                            // stored one.
                                            var response2 = await AppSetting.Get.UpdateTable(new MarkValue(), new Dictionary<string, string>() { { "userId", item.UserId.ToString() }, { "token", token } }, item.UserId, true);

                                            // The ?. here means a missing response leaves the
                                            // child's mark entry empty rather than failing.
                                            List<APISync> results = response2?.result;
                                            if (results != null)
                                            {
                                                List<MarkValue> fetchedMarks = results.Cast<MarkValue>().ToList();
                                                // MarksComparer matches by Id only, so newMarks
                                                // holds fetched marks whose Id was not stored. A
                                                // mark changed on the server under the same Id is
                                                // not in it.
                                                var newMarks = fetchedMarks.Except(storedMarks, new MarksComparer()).ToList();
                                                List<MarkValue> needToUpdate = new List<MarkValue>();
                                                List<MarkValue> forRemind = new List<MarkValue>();

                                                if (newMarks != null && newMarks.Count != 0)
                                                {
                                                    foreach (var modify in newMarks)
                                                    {
                                                        // A new mark goes to forRemind, the corrected list,
                                                        // when a stored mark exists for the same lesson and
                                                        // any stored mark of the child differs from it in
                                                        // Active. The Active test is not limited to that
                                                        // lesson. The inner check always holds, since modify
                                                        // itself is in newMarks. All other new marks go to
                                                        // needToUpdate.
                                                        if (storedMarks.Where(m => m.LessonId == modify.LessonId).FirstOrDefault() != null && storedMarks.Where(n => n.Active != modify.Active).FirstOrDefault() != null)
                                                        {
                                                            if (newMarks.Where(m => m.LessonId == modify.LessonId).FirstOrDefault() != null)
                                                            {
                                                                forRemind.Add(modify);
                                                                continue;
                                                            }

                                                        }
                                                        needToUpdate.Add(modify);
                                                    }
                                                    if (newMarks != null && newMarks.Count != 0)
                                                    {
                                                        // More than two marks in total give one summary
                                                        // entry instead of one entry per mark. For example,
                                                        // 0 new and 3 corrected fall to the combined line
                                                        // below, because the corrected-only line needs more
                                                        // than three.
                                                        if (needToUpdate.Count + forRemind.Count > 2)
                                                        {
                                                            // A fresh entry is started when the current one
                                                            // already has text, so the summary is posted as its
                                                            // own notification.
                                                            if (objTF.field2 != "")
                                                            {
                                                                markValues.Add(new Models.ObjTwoField<int, string>((int)item.UserId, ""));
                                                                objTF = markValues.Last(f => f.field1 == item.UserId);
                                                            }
                                                            // DateTime.Now is the date shown unless every mark
                                                            // is new; only that branch looks up lesson dates.
                                                            DateTime maxDate = DateTime.Now;
                                                            if (needToUpdate.Count > 2 && forRemind.Count == 0)
                                                            {
                                                                // The newest lesson date among all new marks is
                                                                // shown next to their count. Each mark needs its
                                                                // lesson in the local table.
                                                                List<DateTime> markDates = new List<DateTime>();
                                                                foreach (var mark in newMarks)
                                                                {
                                                                    Lesson markLesson = await AppSetting.Get.dbClassAsync.Table<Lesson>().FirstOrDefaultAsync(n => n.Id == mark.LessonId);
                                                                    markDates.Add(markLesson.DateTime.Date);
                                                                }
                                                                maxDate = markDates.Max();
                                                                objTF.field2 += "[..." + maxDate.ToString("dd.MM.yyyy") + "] Новые оценки " + newMarks.Count + " шт.\n";
                                                                markDates = null;
                                                            }
                                                            else if (needToUpdate.Count == 0 && forRemind.Count > 3)
                                                            {
                                                                objTF.field2 += "[..." + maxDate.ToString("dd.MM.yyyy") + "] Исправленные оценки " + newMarks.Count + " шт.\n";
                                                            }
                                                            else
                                                            {
                                                                objTF.field2 += "[..." + maxDate.ToString("dd.MM.yyyy") + "] Новые оценки, включая исправленные " + newMarks.Count + " шт.\n";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Two or fewer marks get one entry each, since every
                                                            // mark after the first starts a new entry and so
                                                            // becomes a separate notification. The count test
                                                            // holds for every list that reaches here, because
                                                            // the total is at most two.
                                                            if (needToUpdate.Count <= 3 && needToUpdate.Count != 0)
                                                            {
                                                                foreach (var mark in needToUpdate)
                                                                {
                                                                    // The discipline title is found through the mark's
                                                                    // lesson in the preloaded lists. A missing lesson or
                                                                    // discipline leaves it empty, and the subject part
                                                                    // is left off.
                                                                    string discipline = "";
                                                                    if (disciplines != null && lessons != null)
                                                                    {
                                                                        int lessonDisciplineId = lessons.FirstOrDefault(x => x.Id == mark.LessonId)?.DisciplineId ?? 0;
                                                                        discipline = disciplines.FirstOrDefault(x => x.Id == lessonDisciplineId)?.Title ?? "";
                                                                    }
                                                                    if (objTF.field2 != "")
                                                                    {
                                                                        markValues.Add(new Models.ObjTwoField<int, string>((int)item.UserId, ""));
                                                                        objTF = markValues.Last(f => f.field1 == item.UserId);
                                                                    }
                                                                    // The date is queried from the Lesson table at this
                                                                    // point rather than taken from the preloaded lessons
                                                                    // list.
                                                                    DateTime markDate = (await AppSetting.Get.dbClassAsync.Table<Lesson>().FirstOrDefaultAsync(n => n.Id == mark.LessonId)).DateTime.Date;

                                                                    // The grade shown is the mark's MarkTypeValueId as a
                                                                    // number. These lines end without a newline, because
                                                                    // each one is its own entry.
                                                                    objTF.field2 += "[" + markDate.ToString("dd.MM.yyyy") + "] Оценка: " + mark.MarkTypeValueId;
                                                                    if (discipline != "")
                                                                    {
                                                                        objTF.field2 += " по предмету \"" + discipline + "\"";
                                                                    }
                                                                }
                                                            }

                                                            if (forRemind.Count <= 3 && forRemind.Count != 0)
                                                            {
                                                                foreach (var mark in forRemind)
                                                                {
                                                                    // The corrected line shows the stored value for the
                                                                    // same lesson as the old grade and the fetched value
                                                                    // as the new one. For example, a stored 3 replaced
                                                                    // by 5 reads "с 3 на 5".
                                                                    DateTime markDate = AppSetting.Get.dbClass.Table<Lesson>().ToList().FirstOrDefault(n => n.Id == mark.LessonId).DateTime.Date;
                                                                    string curVal = storedMarks.FirstOrDefault(m => m.LessonId == mark.LessonId).MarkTypeValueId.ToString();
                                                                    string discipline = "";
                                                                    if (disciplines != null && lessons != null)
                                                                    {
                                                                        int lessonDisciplineId = lessons.FirstOrDefault(x => x.Id == mark.LessonId)?.DisciplineId ?? 0;
                                                                        discipline = disciplines.FirstOrDefault(x => x.Id == lessonDisciplineId)?.Title ?? "";
                                                                    }
                                                                    if (objTF.field2 != "")
                                                                    {
                                                                        markValues.Add(new Models.ObjTwoField<int, string>((int)item.UserId, ""));
                                                                        objTF = markValues.Last(f => f.field1 == item.UserId);
                                                                    }
                                                                    objTF.field2 += "[" + markDate.ToString("dd.MM.yyyy") + "] Исправлена оценка: с " + curVal + " на " + mark.MarkTypeValueId;
                                                                    if (discipline != "")
                                                                    {
                                                                        objTF.field2 += " по предмету \"" + discipline + "\"";
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    needToUpdate = null;
                                                    forRemind = null;
                                                }
                                            }
                                        }
                                        token = null;
                                        break;

                                    case "MarkResult":
                                        {
                                            if (!markResults.Any(x => x.field1 == item.UserId))
                                            {
                                                markResults.Add(new Models.ObjTwoField<int, string>((int)item.UserId, ""));
                                            }
                                            // The first final grade written for a child uses this
                                            // markResults entry; entries started later in this
                                            // case go into markValues.
                                            Models.ObjTwoField<int, string> objTF = markResults.First(p => p.field1 == item.UserId);

                                            // lastId is the child's highest stored final-grade id.
                                            var response = await AppSetting.Get.UpdateTable(new MarkResult(), new Dictionary<string, string>() { { "userId", item.UserId.ToString() }, { "token", token }, { "lastId", pushes.FirstOrDefault(p => p.UserId == item.UserId && p.Type == item.Type)?.Id.ToString() ?? "0" } }, item.UserId, true);

                                            List<APISync> results = response.result;

                                            if (results != null)
                                            {
                                                // More than three final grades give a single count
                                                // line. When the entry already holds text, the new
                                                // entry goes into markValues, which is posted under
                                                // the same MarkValueNotify setting as markResults.
                                                if (results.Count > 3)
                                                {
                                                    if (objTF.field2 != "")
                                                    {
                                                        markValues.Add(new Models.ObjTwoField<int, string>((int)item.UserId, ""));
                                                        objTF = markValues.Last(f => f.field1 == item.UserId);
                                                    }
                                                    objTF.field2 += "Новые итоговые оценки  " + results.Count + " шт.\n";

                                                }
                                                else
                                                {
                                                    foreach (MarkResult objInsert in results)
                                                    {
                                                        DateTime date = objInsert.CreatedDate.Date;
                                                        string period = "";
                                                        // The period title is looked up in the local Period
                                                        // table. Any exception, such as no row with that
                                                        // PeriodId, leaves the period part empty.
                                                        try
                                                        {
                                                            period = " за " + AppSetting.Get.dbClass.Table<Period>().ToList().FirstOrDefault(n => n.Id == objInsert.PeriodId).Title;
                                                        }
                                                        catch
                                                        {
                                                            period = "";
                                                        }

                                                        string discipline = "";
                                                        // The discipline is reached through
                                                        // InstituteToDisciplineId, and the period text is
                                                        // added only together with a discipline title.
                                                        if (instituteToDisciplines != null && disciplines != null)
                                                        {
                                                            int disId = instituteToDisciplines.FirstOrDefault(x => x.Id == objInsert.InstituteToDisciplineId)?.DisciplineId ?? 0;
                                                            discipline = disciplines.FirstOrDefault(x => x.Id == disId)?.Title ?? "";
                                                        }

                                                        // As in the marks case, each grade after the first
                                                        // starts its own entry so that it is posted
                                                        // separately.
                                                        if (objTF.field2 != "")
                                                        {
                                                            markValues.Add(new Models.ObjTwoField<int, string>((int)item.UserId, ""));
                                                            objTF = markValues.Last(f => f.field1 == item.UserId);
                                                        }

                                                        objTF.field2 += "[" + date.ToString("dd.MM.yyyy") + "] Итоговая оценка: " + objInsert.MarkTypeValueId;
                                                        if (discipline != "")
                                                        {
                                                            objTF.field2 += " по предмету \"" + discipline+"\"" + period;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        break;

                                    case "FoodTransaction":
                                        {
                                            if (!foods.Any(x => x.field1 == item.UserId))
                                            {
                                                foods.Add(new Models.ObjTwoField<int, string>((int)item.UserId, ""));
                                            }
                                            // FoodTransaction and BillReplenishment write to
                                            // separate lists, but both are posted under
                                            // BillNotify.
                                            Models.ObjTwoField<int, string> objTF = foods.First(p => p.field1 == item.UserId);

                                            // As in the other cases, lastId is the child's highest
                                            // stored id of this table.
                                            var response = await AppSetting.Get.UpdateTable(new FoodTransaction(), new Dictionary<string, string>() { { "userId", item.UserId.ToString() }, { "token", token }, { "lastId", pushes.FirstOrDefault(p => p.UserId == item.UserId && p.Type == item.Type)?.Id.ToString() ?? "0" } }, item.UserId, true);

                                            List<APISync> results = response.result;
                                            if (results != null)
                                            {
                                                // Several transactions give one count line; a single
                                                // one is described by its kind.
                                                if (results.Count > 1)
                                                {
                                                    objTF.field2 += "Новые списания по счёту " + results.Count + " шт.\n";
                                                }
                                                else if (results.Count == 1)
                                                {
                                                    FoodTransaction food = (FoodTransaction)results[0];
                                                    // A non-zero MenuId marks a canteen meal. The amount
                                                    // shown is Sum minus Subsidy, and zero reads as paid
                                                    // by subsidies. For example, Sum 120 with Subsidy
                                                    // 120 reads "за счёт субсидий", and Sum 150 with
                                                    // Subsidy 100 reads "50p". A CardId marks a card
                                                    // payment; without one the line records that a meal
                                                    // was noted. MenuId 0 is a buffet purchase shown
                                                    // with the full Sum.
                                                    if (food.MenuId != 0)
                                                    {
                                                        double foodSum = food.Sum - food.Subsidy;
                                                        if (food.CardId != null)
                                                        {
                                                            objTF.field2 += "[" + food.GetCorrectDate.ToString("dd.MM.yyyy") + "] Оплата в столовой: " + (foodSum == 0 ? "за счёт субсидий " : foodSum.ToString() + "p ") + "\n";
                                                        }
                                                        else
                                                        {
                                                            objTF.field2 += "[" + food.GetCorrectDate.ToString("dd.MM.yyyy") + "] Отмечен факт питания: " + (foodSum == 0 ? "за счёт субсидий " : foodSum.ToString() + "p ") + "\n";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        objTF.field2 += "[" + food.GetCorrectDate.ToString("dd.MM.yyyy") + "] Оплата в буфете: " + food.Sum.ToString() + "p \n";
                                                    }
                                                }
                                            }
                                            // After the transaction lines, the child's Bill rows
                                            // are requested with the token found through
                                            // LoginToUser and Logins.
                                            int lId = AppSetting.Get.dbClass.Table<LoginToUser>().FirstOrDefault(f => f.UserId == item.UserId).LoginId;
                                            string lToken = AppSetting.Get.dbClass.Table<Logins>().FirstOrDefault(f => f.Id == lId).Token;
                                            var response2 = await AppSetting.Get.UpdateTable(new Bill(), new Dictionary<string, string>() { { "userId", item.UserId.ToString() }, { "token", lToken } }, item.UserId, true);
                                            new User() { Bills = new DbClass().conn.Table<Bill>().Where(p => p.UserId == Id).ToList() };
                                        }
                                        break;
                                    case "BillReplenishment":
                                        {
                                            if (!repls.Any(x => x.field1 == item.UserId))
                                            {
                                                repls.Add(new Models.ObjTwoField<int, string>((int)item.UserId, ""));
                                            }
                                            Models.ObjTwoField<int, string> objTF = repls.First(p => p.field1 == item.UserId);

                                            // lastId comes from this child's BillReplenishment
                                            // row, or 0 when none is stored.
                                            var response = await AppSetting.Get.UpdateTable(new BillReplenishment(), new Dictionary<string, string>() { { "userId", item.UserId.ToString() }, { "token", token }, { "lastId", pushes.FirstOrDefault(p => p.UserId == item.UserId && p.Type == item.Type)?.Id.ToString() ?? "0" } }, item.UserId, true);

                                            List<APISync> results = response.result;
                                            if (results != null)
                                            {
                                                // Several replenishments give one count line. A
                                                // single one is worded by its
                                                // TransactionTypeKeyword, and an unknown keyword
                                                // gives a generic line without a date or sum.
                                                if (results.Count > 1)
                                                {
                                                    objTF.field2 += "Новые пополнения по счёту " + results.Count + " шт.\n";
                                                }
                                                else if (results.Count == 1)
                                                {
                                                    BillReplenishment repl = (BillReplenishment)results[0];
                                                    switch (repl.TransactionTypeKeyword)
                                                    {
                                                        case "BillReplishmentTransaction":
                                                            objTF.field2 += "[" + repl.CreatedDate.ToString("dd.MM.yyyy") + "] Пополнение баланса: +" + repl.Sum.ToString() + "p \n";
                                                            break;
                                                        case "CancelTransaction":
                                                            objTF.field2 += "[" + repl.CreatedDate.ToString("dd.MM.yyyy") + "] Отмена списания: +" + repl.Sum.ToString() + "p \n";
                                                            break;
                                                        case "ErrorReplishment":
                                                            objTF.field2 += "[" + repl.CreatedDate.ToString("dd.MM.yyyy") + "] Списание при ошибочном пополнении: " + repl.Sum.ToString() + "p \n";
                                                            break;
                                                        case "TransferReplishment":
                                                            objTF.field2 += "[" + repl.CreatedDate.ToString("dd.MM.yyyy") + "] Перевод с другого счета: +" + repl.Sum.ToString() + "p \n";
                                                            break;
                                                        default:
                                                            objTF.field2 += "Есть новые пополнения\n";
                                                            break;

                                                    }


                                                }
                                            }
                                            // As in the food case, the child's Bill rows are then
                                            // requested with the token from LoginToUser.
                                            int lId = AppSetting.Get.dbClass.Table<LoginToUser>().FirstOrDefault(f => f.UserId == item.UserId).LoginId;
                                            string lToken = AppSetting.Get.dbClass.Table<Logins>().FirstOrDefault(f => f.Id == lId).Token;
                                            var response2 = await AppSetting.Get.UpdateTable(new Bill(), new Dictionary<string, string>() { { "userId", item.UserId.ToString() }, { "token", lToken } }, item.UserId, true);
                                            new User() { Bills = new DbClass().conn.Table<Bill>().Where(p => p.UserId == Id).ToList() };
                                        }
                                        break;
                                    case "Cmessage":
                                        {
                                            if (!tChats.Any(x => x.field1 == item.UserId))
                                            {
                                                tChats.Add(new Models.ObjTwoField<int, string>((int)item.UserId, ""));
                                            }
                                            Models.ObjTwoField<int, string> objTF = tChats.First(p => p.field1 == item.UserId);

                                            // The chat list is requested before the messages. The
                                            // single-message line below looks up the sender's name
                                            // in the local Chat table by PeerId.
                                            await AppSetting.Get.UpdateTable(new Chat(), new Dictionary<string, string>() { { "userId", item.UserId.ToString() }, { "token", token } }, item.UserId, true);


                                            // lastId is pMAX, the child's highest stored message id.
                                            var response3 = await AppSetting.Get.UpdateTable(new CMessage(), new Dictionary<string, string>() { { "userId", item.UserId.ToString() }, { "token", token }, { "lastId", pMAX.ToString() } }, item.UserId, true);

                                            List<APISync> results2 = response3.result;
                                            if (results2 != null)
                                            {
                                                // Counts the fetched messages not read yet ("Unread",
                                                // as the chats page counts them).
                                                int newUnread = results2.Select(x => x as CMessage).Where(x => x.Type == "Unread").Count();
                                                // No unread message adds nothing. One unread message
                                                // gives its date and the sender's name, taken from a
                                                // chat whose PeerId equals SenderId, which must
                                                // exist. Two or more give a count line.
                                                switch (newUnread)
                                                {
                                                    case 0:
                                                        break;
                                                    case 1:
                                                        var newMessage = results2.Select(x => x as CMessage).FirstOrDefault(x => x.Type == "Unread");
                                                        string s1 = AppSetting.Get.dbClass.Table<Chat>().FirstOrDefault(x => x.PeerId == newMessage.SenderId).PeerFIO;
                                                        objTF.field2 += "[" + newMessage.SendDate.ToString("dd.MM.yyyy") + "] Получено новое сообщение от " + s1 + "\n";
                                                        break;
                                                    default:
                                                        objTF.field2 += "Есть не прочитанные сообщения " + newUnread + " шт.\n";
                                                        break;
                                                }
                                            }
                                        }
                                        break;
                                }
                                token = null;
                            }
                        }
                    }
                    catch (Exception arg)
                    {

                    }


                    // Runs for every user after the loop, whether or not any push concerned them.
                    // Subscription checks come first and may skip the user, and then the collected
                    // entries for that user are posted.
                    foreach (Entity.User xitem in allUser)
                    {
                        // A user without a Subscribe row gets start and stop dates a century
                        // ahead, so with sub_Temp false the start-date check below skips that
                        // user.
                        Subscribe sub = subscribes.FirstOrDefault(f => f.UserId == xitem.Id);
                        DateTime? sub1;
                        DateTime? sub2;
                        if (sub != null)
                        {
                            sub1 = subscribes.FirstOrDefault(f => f.UserId == xitem.Id).StartDate;
                            sub2 = subscribes.FirstOrDefault(f => f.UserId == xitem.Id).StopDate;
                        }
                        else
                        {
                            sub1 = DateTime.Now.AddYears(100);
                            sub2 = DateTime.Now.AddYears(100);
                        }
                        // With AppSetting.sub_Temp set, subscription dates are ignored and every
                        // user's entries are posted; the renewal reminders below are then skipped
                        // as well.
                        if (!AppSetting.sub_Temp)
                        {
                            // A user whose subscription starts after today is skipped. The allUser
                            // lookup always finds xitem, which comes from allUser.
                            if (allUser.FirstOrDefault(x => x.Id == xitem.Id) == null || sub1.Value.Date > DateTime.Now.Date)
                            {
                                continue;
                            }
                            // This test reduces to a stop date before today. For example, a stop
                            // date of yesterday skips the user, while a stop date of today keeps
                            // them.
                            if (sub2 != null && !(sub2 != null && sub2.Value.Date >= DateTime.Now.Date))
                            {
                                continue;
                            }
                        }

                        // A child with no NotifySettings row yet gets the settings the home page
                        // writes for a new child: every notification on.
                        NotifySettings notifyS = AppSetting.Get.dbClass.Table<NotifySettings>().FirstOrDefault(i => i.UserId == xitem.Id) ?? new NotifySettings { UserId = xitem.Id, SkudNotify = true, MarkValueNotify = true, BillNotify = true, HomeworkNotify = true, MessageNotify = true, NewsNotify = true, Active = true };

                        // Reaching here with sub_Temp false means a Subscribe row exists for the
                        // user, since a missing row pushed the start date into the future and the
                        // user was skipped. The Subscribe reads below rely on that.
                        if (!AppSetting.sub_Temp)
                        {
                            // The value is today plus one day, so the reminders fire when the stop
                            // date is tomorrow. For example, on the 14th a stop date of the 15th
                            // matches.
                            DateTime dayAfterTomorrow = DateTime.Now.Date.AddDays(1);
                            // The reminder runs only when the appSettings loaded at the start of
                            // the call have no non-empty "Sub1Id" entry for this user.
                            if (appSettings.FirstOrDefault(f => f.Title == "Sub1Id" + xitem.Id) == null || appSettings.FirstOrDefault(f => f.Title == "Sub1Id" + xitem.Id).Value == "")
                            {
                                // This notice is for subscriptions with Extend set. The "Sub3Id"
                                // block below handles those without Extend and words the notice as
                                // a subscription that is ending.
                                if (allUser.FirstOrDefault(f => f.Id == xitem.Id) != null && subscribes.FirstOrDefault(f => f.UserId == xitem.Id).Extend)
                                {
                                    if (dayAfterTomorrow.Date == subscribes.FirstOrDefault(x => x.UserId == xitem.Id).StopDate.Value.Date)
                                    {
                                        // The notice itself is posted only on Android, but the
                                        // date below is recorded in AppSettings on every platform.
                                        if (Xamarin.Forms.Device.RuntimePlatform == Device.Android)
                                        {
                                            INotification notification = Xamarin.Forms.DependencyService.Get<INotification>();
                                            string nMess = allUser.FirstOrDefault(x => x.Id == xitem.Id).FIO;
                                            string nTitle = "Подписка будет автоматически продлена " + subscribes.FirstOrDefault(x => x.UserId == xitem.Id).StopDate.Value.Date.ToString("dd/MM/yyyy");
                                            // The notification id is built from the clock as
                                            // Minute*100 + Second*10 + Millisecond. For example,
                                            // 10:34:56.789 gives 3400 + 560 + 789 = 4749, and
                                            // values range from 0 to 7489.
                                            notification.CreateNotification(nMess, nTitle, (DateTime.Now.Minute * 100 + DateTime.Now.Second * 10 + DateTime.Now.Millisecond));
                                        }
                                        // Today's date, as dd/MM/yyyy, is stored in AppSettings
                                        // with the user's id as its title.
                                        AppSetting.Get.dbClass.InsertOrReplace(new AppSettings { Title = xitem.Id.ToString(), Value = DateTime.Now.Date.ToString("dd/MM/yyyy") });
                                    }
                                }
                            }
                            // Same check as the one above, for the "Sub3Id" setting and
                            // subscriptions without Extend.
                            if (appSettings.FirstOrDefault(f => f.Title == "Sub3Id" + xitem.Id) == null || appSettings.FirstOrDefault(f => f.Title == "Sub3Id" + xitem.Id).Value == "")
                            {
                                if (allUser.FirstOrDefault(f => f.Id == xitem.Id) != null && !subscribes.FirstOrDefault(f => f.UserId == xitem.Id).Extend)
                                {
                                    if (dayAfterTomorrow.Date == subscribes.FirstOrDefault(x => x.UserId == xitem.Id).StopDate.Value.Date)
                                    {
                                        if (Xamarin.Forms.Device.RuntimePlatform == Device.Android)
                                        {
                                            INotification notification = Xamarin.Forms.DependencyService.Get<INotification>();
                                            string nMess = allUser.FirstOrDefault(x => x.Id == xitem.Id).FIO;
                                            string nTitle = "Подписка заканчивается " + subscribes.FirstOrDefault(x => x.UserId == xitem.Id).StopDate.Value.Date.ToString("dd/MM/yyyy");
                                            notification.CreateNotification(nMess, nTitle, (DateTime.Now.Minute * 100 + DateTime.Now.Second * 10 + DateTime.Now.Millisecond));
                                        }
                                        AppSetting.Get.dbClass.InsertOrReplace(new AppSettings { Title = xitem.Id.ToString(), Value = DateTime.Now.Date.ToString("dd/MM/yyyy") });
                                    }
                                }
                            }
                        }




                        // The posting loops below all follow one pattern. An entry is posted when
                        // its text has more than two characters, belongs to this user and the
                        // matching NotifySettings flag is on. Entries left empty, such as those
                        // created for a fetch that returned nothing, are never posted.
                        foreach (var item in skuds)
                        {
                            if (item.field2.Length > 2)
                            {
                                if (item.field1 == xitem.Id)
                                {
                                    if (notifyS.SkudNotify)
                                    {
                                        // Posting is queued on the main thread, so the
                                        // notifications appear after this method has moved on.
                                        // Each one gets a clock-based id computed when the queued
                                        // call runs.
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            Xamarin.Forms.DependencyService.Get<INotification>().CreateNotification(allUser.FirstOrDefault(x => x.Id == xitem.Id).FIO, item.field2, (DateTime.Now.Minute * 100 + DateTime.Now.Second * 10 + DateTime.Now.Millisecond));
                                        });
                                    }

                                }
                            }
                        }

                        // Marks use MarkValueNotify; a user with several mark entries gets each
                        // posted as a separate notification.
                        foreach (var item in markValues)
                        {
                            if (item.field2.Length > 2)
                            {
                                if (item.field1 == xitem.Id)
                                {
                                    if (notifyS.MarkValueNotify)
                                    {
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            Xamarin.Forms.DependencyService.Get<INotification>().CreateNotification(allUser.FirstOrDefault(x => x.Id == xitem.Id).FIO, item.field2, (DateTime.Now.Minute * 100 + DateTime.Now.Second * 10 + DateTime.Now.Millisecond));
                                        });
                                    }
                                }
                            }
                        }

                        // Final grades are posted under MarkValueNotify as well.
                        foreach (var item in markResults)
                        {
                            if (item.field2.Length > 2)
                            {
                                if (item.field1 == xitem.Id)
                                {
                                    if (notifyS.MarkValueNotify)
                                    {
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            Xamarin.Forms.DependencyService.Get<INotification>().CreateNotification(allUser.FirstOrDefault(x => x.Id == xitem.Id).FIO, item.field2, (DateTime.Now.Minute * 100 + DateTime.Now.Second * 10 + DateTime.Now.Millisecond));
                                        });
                                    }
                                }
                            }
                        }

                        // Food lines are posted under BillNotify.
                        foreach (var item in foods)
                        {
                            if (item.field2.Length > 2)
                            {
                                if (item.field1 == xitem.Id)
                                {
                                    if (notifyS.BillNotify)
                                    {
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            Xamarin.Forms.DependencyService.Get<INotification>().CreateNotification(allUser.FirstOrDefault(x => x.Id == xitem.Id).FIO, item.field2, (DateTime.Now.Minute * 100 + DateTime.Now.Second * 10 + DateTime.Now.Millisecond));
                                        });
                                    }
                                }
                            }
                        }

                        // Replenishment lines also use BillNotify.
                        foreach (var item in repls)
                        {
                            if (item.field2.Length > 2)
                            {
                                if (item.field1 == xitem.Id)
                                {
                                    if (notifyS.BillNotify)
                                    {
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            Xamarin.Forms.DependencyService.Get<INotification>().CreateNotification(allUser.FirstOrDefault(x => x.Id == xitem.Id).FIO, item.field2, (DateTime.Now.Minute * 100 + DateTime.Now.Second * 10 + DateTime.Now.Millisecond));
                                        });
                                    }
                                }
                            }
                        }

                        // Chat lines use MessageNotify.
                        foreach (var item in tChats)
                        {
                            if (item.field2.Length > 2)
                            {
                                if (item.field1 == xitem.Id)
                                {
                                    if (notifyS.MessageNotify)
                                    {
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            Xamarin.Forms.DependencyService.Get<INotification>().CreateNotification(allUser.FirstOrDefault(x => x.Id == xitem.Id).FIO, item.field2, (DateTime.Now.Minute * 100 + DateTime.Now.Second * 10 + DateTime.Now.Millisecond));
                                        });
                                    }
                                }
                            }
                        }

                        // News differs from the other kinds: it is posted only on Android,
                        // directly rather than through the main thread, and with the child's id as
                        // the notification id.
                        foreach (var item in newss)
                        {
                            if (item.field2.Length > 2)
                            {
                                if (item.field1 == xitem.Id)
                                {
                                    if (notifyS.NewsNotify && Device.RuntimePlatform == Device.Android)
                                    {
                                        Xamarin.Forms.DependencyService.Get<INotification>().CreateNotification(allUser.FirstOrDefault(x => x.Id == item.field1).FIO, item.field2, item.field1);
                                    }

                                }
                            }
                        }
                    }
                    // The busy flag is cleared only here, after all users have been handled, so a
                    // later call can then process its pushes.
                    AppSetting.UpdateBusy = false;
                }
                // Both the busy and the working path end here with an empty result list, so
                // callers get no fetched rows from this method.
                return new Infoobmen.UpdateTableResponse() { result = new List<APISync>() };
            }
        }

        /// <summary>
        /// Equality for MarkValue by Id alone, used with Except to pick fetched marks not yet
        /// stored. Preserve(AllMembers = true) keeps the Xamarin linker from stripping its members.
        /// </summary>
        [Preserve(AllMembers = true)]
        public class MarksComparer : IEqualityComparer<MarkValue>
        {
            public bool Equals(MarkValue x, MarkValue y)
            {
                // Two marks with the same Id are equal even if their grade or Active flag differ.
                // The hash uses the same Id, so Except treats them consistently.
                return x.Id.Equals(y.Id);
            }
            public int GetHashCode(MarkValue x)
            {
                return x.Id.GetHashCode();
            }
        }

        /// <summary>
        /// The same Id-only equality for News, used to find fetched news items that are not yet
        /// stored.
        /// </summary>
        [Preserve(AllMembers = true)]
        public class NewsComparer : IEqualityComparer<News>
        {
            public bool Equals(News x, News y)
            {
                return x.Id.Equals(y.Id);
            }
            public int GetHashCode(News x)
            {
                return x.Id.GetHashCode();
            }
        }
    }
}
