/*
 * Keeps the current user's chat list, and the messages of one chat, in memory by reading them from
 * the local database and polling the server for changes. The list model loads from the database
 * first and then polls every 5 seconds, while the detail model polls at once and then every 2
 * seconds. A poll asks UpdateTable whether the chat or message tables changed since the highest
 * known id. It reloads from the database only when UpdateTable reports needUpdate. IsBusy guards a
 * database reload, IsLoad guards a poll, and СycleUpdate decides whether another poll is
 * scheduled.
 */
using static MobileApp.Entity;
using System;
using System.Threading.Tasks;
using MobileApp.Infoobmen;
using System.Collections.Generic;
using System.Linq;

namespace MobileApp.ViewModels
{
    /// <summary>
    /// List model for the chat screen: the user's chats with their last message and unread count,
    /// all messages, and teachers the user could start a chat with.
    /// </summary>
    public class ChatModel : BaseViewModel
    {
        /// <summary>
        /// Filled by LoadFromGetawey; stays null until the first reload finishes and becomes an
        /// empty list if that reload throws.
        /// </summary>
        public List<Chat> allChat = null;
        public List<CMessage> allCMessage = null;
        /// <summary>
        /// Teachers who give lessons in the user's department and have no chat yet; rebuilt only
        /// when null or when NeedTeacherUpdate is set, and left as it was when a reload throws.
        /// </summary>
        public List<Teacher> teachers = null;
        public Boolean NeedTeacherUpdate = false;
        public Boolean СycleUpdate = true; // для проверки работает обновление чатов сейчас
        public ChatModel()
        {
            // Fire-and-forget start: the constructor returns before any data is loaded.
            LoadData();
        }

        /// <summary>
        /// Reads local data before the first poll, so the lastId values in UpdateData start from
        /// what is already stored.
        /// </summary>
        private async void LoadData()
        {
            await LoadFromGetawey();
            await UpdateData();
        }

        public async Task LoadFromGetawey()
        {
            // A reload that is already running makes this call return at once, without waiting for
            // it.
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                List<Chat> DataT = await AppSetting.Get.dbClassAsync.Table<Chat>().ToListAsync();
                // Only the current user's chats, ordered so the chat with the highest
                // LastMessageId comes first.
                allChat = DataT.Where(x => x.UserId == AppSetting.Get?.currentUser?.Id)
                                  .OrderByDescending(x => x.LastMessageId).ToList();

                List<CMessage> DataT1 = await AppSetting.Get.dbClassAsync.Table<CMessage>().ToListAsync();
                allCMessage = DataT1.OrderByDescending(x => x.SendDate).ToList();

                foreach (var chat in allChat)
                {
                    // LastMessage is null when no stored message has the chat's LastMessageId;
                    // NotReadCount counts the chat's messages whose Type is "Unread".
                    chat.LastMessage = allCMessage.FirstOrDefault(x => x.Id == chat.LastMessageId);
                    chat.NotReadCount = allCMessage.Count(x => x.ChatId == chat.Id && x.Type == "Unread");
                }

                if (teachers == null || NeedTeacherUpdate) // выбираем преподов которыек у нас уже не висят в чатах (указываем в NeedTeacherUpdate что надо обновить если действие особое требуется)
                {
                    List<Lesson> LeLe = await AppSetting.Get.dbClassAsync.Table<Lesson>().ToListAsync();
                    // Distinct ids of teachers with lessons in the user's department; a teacher
                    // with several lessons appears once.
                    List<int> lesson = LeLe.Where(x => x.DepartmentId == AppSetting.Get.currentUser.DepartmentId)
                                           .Select(x => x.TeacherId).Distinct().ToList();

                    List<Teacher> TeTe = await AppSetting.Get.dbClassAsync.Table<Teacher>().ToListAsync();
                    teachers = new List<Teacher>();
                    foreach (var item in TeTe)
                    {
                        // A teacher is kept only when teaching in the department and not already
                        // the PeerId of one of the user's chats.
                        if (lesson.Any(x => x == item.Id) && !allChat.Any(x => x.PeerId == item.Id))
                            teachers.Add(item);
                    }
                    teachers = teachers.OrderBy(x => x.FIOShort).ToList();
                }
            }
            catch (Exception)
            {
                // On any failure both lists become empty so callers can still count them; teachers
                // keeps its previous value.
                this.allChat = new List<Chat>();
                this.allCMessage = new List<CMessage>();
            }
            finally
            {
                // Released in finally so a failed reload does not block later ones.
                IsBusy = false;
            }
        }

        /// <summary>
        /// One poll of the server; a call that started the poll itself schedules the next one after
        /// 5 seconds, so a single call keeps a loop running while СycleUpdate is true.
        /// </summary>
        public async Task UpdateData()
        {
            Boolean started = false;
            try
            {
                // IsLoad stops overlapping polls; a call that finds it set does nothing.
                if (!IsLoad)
                {
                    this.IsLoad = true;
                    // started records that this call owns IsLoad, so only the owner clears it and
                    // schedules the next poll.
                    started = true;
                    await Task.Delay(25);

                    string token = AppSetting.Get.currentUser.Login.Token;
                    string userId = AppSetting.Get.currentUser.Id.ToString();
                    // Highest LastMessageId among loaded chats, or -1 when there are none; for
                    // chats with LastMessageId 5 and 12 the server gets lastId "12".
                    int lastIdChat = allChat.Count > 0 ? allChat.Max(x => x.LastMessageId) : -1;
                    // UpdateTable runs on a pool thread, and only its needUpdate flag is used
                    // here; the message check below follows the same rule with the highest message
                    // Id.
                    Boolean NeedUpdateChat = (await Task.Run(() => AppSetting.Get.UpdateTable(new Chat(), new Dictionary<string, string> { { "userId", userId }, { "token", token }, { "lastId", lastIdChat.ToString() } }))).needUpdate;

                    int lastIdCMessage = allCMessage.Count > 0 ? allCMessage.Max(x => x.Id) : -1;
                    Boolean NeedUpdateCMessage = (await Task.Run(() => AppSetting.Get.UpdateTable(new CMessage(), new Dictionary<string, string> { { "userId", userId }, { "token", token }, { "lastId", lastIdCMessage.ToString() } }))).needUpdate;

                    if (NeedUpdateChat || NeedUpdateCMessage) // если данные были обновлены то надо обновить их и у себя
                        await LoadFromGetawey();  
                }
            }
            finally
            {
                if (started)
                    this.IsLoad = false;
                // The next poll is scheduled from finally, so a poll that throws still starts the
                // next one; clearing СycleUpdate lets the current wait finish and then ends the
                // loop.
                if (started && СycleUpdate)
                {
                    await Task.Delay(5000);
                    await UpdateData();
                }
            }
        }
    }

    /// <summary>
    /// Keeps the messages of one chat, oldest first, and polls the server for it every 2 seconds
    /// while СycleUpdate stays true.
    /// </summary>
    public class ChatModelDetail : BaseViewModel
    {
        /// <summary>
        /// The chat shown; its Id may start at 0 and is then looked up in UpdateData.
        /// </summary>
        public Chat Chat = null;
        public List<CMessage> allCMessage = null;
        public Boolean NeedUpdateAllMessage = false; //Укажите True если необходимо обновить все сообщения
        public Boolean СycleUpdate = true; // false when the chat detail is left: the polling ends

        public ChatModelDetail(Chat chat, List<CMessage> cMessages)
        {
            Chat = chat;
            // The messages passed in are used as they are until the first reload, and their
            // highest Id is the first lastId sent.
            allCMessage = cMessages;
            LoadData();
        }

        /// <summary>
        /// Polls at once; no database read happens before the first poll.
        /// </summary>
        private async void LoadData()
        {
            await UpdateData();
        }

        public async Task LoadFromGetawey()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                List<CMessage> DataT1 = await AppSetting.Get.dbClassAsync.Table<CMessage>().ToListAsync();
                // Only this chat's messages, oldest first by SendDate.
                allCMessage = DataT1.Where(x => x.ChatId == Chat.Id).OrderBy(x => x.SendDate).ToList();
            }
            catch (Exception)
            {
                // On failure the list becomes empty so the Count in the next poll still works.
                this.allCMessage = new List<CMessage>();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same polling scheme as ChatModel.UpdateData, with a 2-second pause and a chatId
        /// parameter.
        /// </summary>
        public async Task UpdateData()
        {
            Boolean started = false;
            try
            {
                if (!IsLoad) // Обновление должно выполняться только один раз
                {
                    this.IsLoad = true;
                    started = true;
                    await Task.Delay(25);

                    if (Chat.Id == 0) // если не нашелся Id для чата то ищем
                    {
                        // Asks for the chat table without a lastId, then looks the chat up locally
                        // by current user and PeerId; the Id stays 0 if no such chat is stored.
                        await Task.Run(() => AppSetting.Get.UpdateTable(new Chat(), new Dictionary<string, string> { { "userId", AppSetting.Get.currentUser.Id.ToString() }, { "token", AppSetting.Get.currentUser.Login.Token } }));
                        Chat c = await AppSetting.Get.dbClassAsync.Table<Chat>().FirstOrDefaultAsync(x => x.UserId == AppSetting.Get.currentUser.Id && x.PeerId == Chat.PeerId);
                        Chat.Id = (c == null) ? 0 : c.Id;
                    }


                    string token = AppSetting.Get.currentUser.Login.Token;
                    string userId = AppSetting.Get.currentUser.Id.ToString();
                    int lastIdCMessage = allCMessage.Count > 0 ? allCMessage.Max(x => x.Id) : -1;
                    // lastId is 0 when a full reload was requested, else the highest known message
                    // Id, or -1 for an empty list; Ids 3, 7 and 9 send "9".
                    Boolean NeedUpdateCMessage = (await Task.Run(() => AppSetting.Get.UpdateTable(new CMessage(), new Dictionary<string, string> { { "userId", userId }, { "token", token }, { "lastId", (NeedUpdateAllMessage) ? 0.ToString() : lastIdCMessage.ToString() }, { "chatId", Chat.Id.ToString() } }))).needUpdate;

                    // The full reload is a one-time request: the flag is cleared after the first
                    // poll that used it.
                    if (NeedUpdateAllMessage)
                        NeedUpdateAllMessage = false;
                    if (NeedUpdateCMessage) // если данные были обновлены то надо обновить их и у себя
                        await LoadFromGetawey();
                }
            }
            finally
            {
                if (started)
                    this.IsLoad = false;
                if (started && СycleUpdate)
                {
                    await Task.Delay(2000);
                    await UpdateData();
                }
            }
        }
    }
}
