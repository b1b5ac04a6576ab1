/*
 * Holds an API sync response as one list per entity table, covering sync records, departments,
 * questions, answers, messages, users, chat, tablet events, server events and system groups. Every
 * list is a settable property with no initializer, so any list that is never assigned stays null
 * rather than empty.
 */
using System.Collections.Generic;

namespace MobileApp.Infoobmen
{
    public class UpdateTableResponse
    {
        public List<Entity.APISync> UpdateTable { get; set; }
        public List<Entity.APIDepartment> API_Departaments { get; set; }
        public List<Entity.APIQuestions> APIQuestions { get; set; }
        public List<Entity.APIAnswers> APIAnswers { get; set; }
        public List<Entity.APIAnswersUser> APIAnswersUser { get; set; }
        public List<Entity.APIMessages> APIMessages { get; set; }
        public List<Entity.APIMessagesUser> APIMessagesUser { get; set; }
        public List<Entity.Users> Users { get; set; }
        public List<Entity.Chat> Chat { get; set; }
        public List<Entity.ChatHistory> ChatHistory { get; set; }
        public List<Entity.ChatMessages> ChatMessages { get; set; }

        public List<Entity.APITabletEvent> tableTabletEvent { get; set; }
        public List<Entity.ServerEvent> tablserverEvent { get; set; }

        public List<Entity.SystemGroup> tablSystemGroup { get; set; }
    }
}
