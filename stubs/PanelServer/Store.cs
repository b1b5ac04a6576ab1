// Stands in for the panel server's data: the engineers, the problem and work-done templates, the service requests with
// their states, chosen templates and change logs, and the alarm panels (card, devices, groups, zones, events,
// responsible persons, pictures, stand state), all in memory. The alarm panels themselves are not reached: a remote
// command changes the stored stand state and device data and is written to the panel's events.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace PanelServer
{
    public class Template
    {
        public int TemplateId { get; set; }
        public int GroupTypeId { get; set; }
        public string GroupName { get; set; }
        public string TemplateText { get; set; }
    }

    /// <summary>A template chosen for a request, with the engineer's note.</summary>
    public class ChosenTemplate
    {
        public int TemplateId { get; set; }
        public string Description { get; set; }
    }

    public class Changelog
    {
        public DateTime ActionTime { get; set; }
        public string UserName { get; set; }
        public string Description { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
    }

    public class ServiceRequest
    {
        public static readonly string[] StateNames = { "Новая", "В работе", "Выполнена" };

        public long RequestId { get; set; }
        public string RequestNo { get; set; }
        public int StateId { get; set; }
        public string RequestState => StateId >= 0 && StateId < StateNames.Length ? StateNames[StateId] : null;
        public string Category { get; set; }
        public int CategoryId { get; set; }
        public string Performer { get; set; }
        public DateTime InputTime { get; set; }
        public string PanelId { get; set; }
        public string PanelName { get; set; }
        public string PanelAddress { get; set; }
        public string PanelEngineer { get; set; }
        public string PanelResponsible { get; set; }
        public string Problem { get; set; }
        public string Workdes { get; set; }
        public string Additional { get; set; }
        public string WorkNote { get; set; }
        public DateTime? JoinTime { get; set; }
        public string JoinUser { get; set; }
        public DateTime? WorkDate { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public DateTime? RequestDate { get; set; }
        public DateTime? TimeFrom { get; set; }
        public DateTime? TimeTill { get; set; }

        [JsonIgnore]
        public List<ChosenTemplate> Templates { get; } = new();

        [JsonIgnore]
        public List<Changelog> Changelogs { get; } = new();
    }

    public class PanelEvent
    {
        public DateTime EventTime { get; set; }
        public int? Group { get; set; }
        public string Message { get; set; }
        public int? Zone { get; set; }
        public int? TypeCodeId { get; set; }
        public string Line { get; set; }
        public string CodeMessage { get; set; }
        public string Code { get; set; }
        public string Phone { get; set; }
    }

    public class Picture
    {
        [JsonIgnore]
        public string Type { get; set; }
        public int Group { get; set; }
        public string PictureId { get; set; }
        public string PictureData { get; set; }
    }

    public class StandState
    {
        public bool IsInStands => TimeEnd > DateTime.Now;
        public DateTime? TimeBegin { get; set; }
        public DateTime? TimeEnd { get; set; }
        public int? SignalLevel { get; set; }
        public string EngineerName { get; set; }
    }

    public class AlarmPanel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public JsonObject Card { get; set; }
        public JsonObject LunDevice { get; set; }
        public JsonObject Central { get; set; }
        public List<JsonObject> Groups { get; set; }
        public List<JsonObject> Zones { get; set; }
        public List<JsonObject> Responsibles { get; set; }
        public List<PanelEvent> Events { get; } = new();
        public List<Picture> Pictures { get; } = new();
        public StandState Stand { get; } = new();

        /// <summary>The radio signal level the panel measures (0-7), reported on an RC_SIGNAL command.</summary>
        public int RadioSignal { get; set; }

        public void AddEvent(string message, string codeMessage, int? typeCodeId = null, int? group = null, int? zone = null) =>
            Events.Insert(0, new PanelEvent { EventTime = DateTime.Now, Message = message, CodeMessage = codeMessage, TypeCodeId = typeCodeId, Group = group, Zone = zone, Line = "GPRS" });
    }

    public class Store
    {
        /// <summary>The firmware an RC_UPDATE_FIRMWARE command puts on a panel's radio device.</summary>
        public const string LatestFirmware = "3.2";

        public List<Engineer> Engineers { get; } = new();
        public List<Template> Templates { get; } = new();
        public List<ServiceRequest> Requests { get; } = new();
        public Dictionary<string, AlarmPanel> Panels { get; } = new();

        public Store()
        {
            Engineers.Add(Tokens.NewEngineer("ivanov", "Иванов И. И.", "Panel#2024"));
            Engineers.Add(Tokens.NewEngineer("petrov", "Петров П. П.", "Panel#2024"));
            string[] problems = { "Нет связи с пультом", "Ложные тревоги", "Не ставится на охрану", "Разряжен аккумулятор" };
            string[] works = { "Замена аккумулятора", "Замена извещателя", "Настройка прибора", "Ремонт шлейфа" };
            foreach (var text in problems)
                Templates.Add(new Template { TemplateId = Templates.Count + 1, GroupTypeId = 1, GroupName = "Неисправность", TemplateText = text });
            foreach (var text in works)
                Templates.Add(new Template { TemplateId = Templates.Count + 1, GroupTypeId = 2, GroupName = "Выполнено", TemplateText = text });
            SeedPanels();
            var today = DateTime.Today;
            AddRequest("1024", "Иванов И. И.", 0, "Нет связи с пультом", today.AddHours(-20), today, today.AddHours(10), today.AddHours(12), 1);
            AddRequest("2048", "Иванов И. И.", 1, "Ложные тревоги", today.AddDays(-2), null, null, null, 2);
            AddRequest("2048", "Иванов И. И.", 0, "Плановое обслуживание", today.AddHours(-3), today.AddDays(2), today.AddDays(2).AddHours(9), today.AddDays(2).AddHours(11), null);
            AddRequest("1024", "Петров П. П.", 0, "Не ставится на охрану", today.AddHours(-5), null, null, null, 3);
        }

        public Engineer FindEngineer(string login) => Engineers.Find(e => string.Equals(e.Login, login, StringComparison.OrdinalIgnoreCase));

        public ServiceRequest FindRequest(long id) => Requests.Find(r => r.RequestId == id);

        public AlarmPanel FindPanel(string id) => id != null && Panels.TryGetValue(id, out var panel) ? panel : null;

        /// <summary>A request's chosen templates of one group type (1 problems, 2 work done).</summary>
        public List<ChosenTemplate> ChosenTemplates(ServiceRequest request, int groupTypeId) =>
            request.Templates.Where(c => Templates.Find(t => t.TemplateId == c.TemplateId)?.GroupTypeId == groupTypeId).ToList();

        /// <summary>
        /// Replaces the request's chosen templates; its problem and work-done texts are made from them
        /// ("group: text[note]" joined by ";"). Null when they are taken, else the reason.
        /// </summary>
        public string SetTemplates(ServiceRequest request, List<ChosenTemplate> chosen, Engineer by)
        {
            if (chosen.Any(c => Templates.All(t => t.TemplateId != c.TemplateId)))
                return "unknown template";
            request.Templates.Clear();
            request.Templates.AddRange(chosen.Select(c => new ChosenTemplate { TemplateId = c.TemplateId, Description = c.Description ?? "" }));
            Change(request, by, "Проблема", request.Problem, request.Problem = Describe(request, 1));
            Change(request, by, "Что сделано", request.Workdes, request.Workdes = Describe(request, 2));
            return null;
        }

        /// <summary>Takes the fields an engineer edits from the app's copy of the request. Null when taken, else the reason.</summary>
        public string Update(ServiceRequest request, ServiceRequest edited, Engineer by)
        {
            if (edited.Performer != null && Engineers.All(e => e.Name != edited.Performer))
                return "unknown performer";
            if (edited.StartTime > edited.EndTime || edited.TimeFrom > edited.TimeTill)
                return "the end lies before the start";
            Change(request, by, "Исполнитель", request.Performer, request.Performer = edited.Performer ?? request.Performer);
            Change(request, by, "Примечание", request.Additional, request.Additional = edited.Additional);
            Change(request, by, "Отметка", request.WorkNote, request.WorkNote = edited.WorkNote);
            Change(request, by, "Дата работ", Format(request.WorkDate), Format(request.WorkDate = edited.WorkDate));
            Change(request, by, "Начало работ", Format(request.StartTime), Format(request.StartTime = edited.StartTime));
            Change(request, by, "Окончание работ", Format(request.EndTime), Format(request.EndTime = edited.EndTime));
            Change(request, by, "Время с", Format(request.TimeFrom), Format(request.TimeFrom = edited.TimeFrom));
            Change(request, by, "Время по", Format(request.TimeTill), Format(request.TimeTill = edited.TimeTill));
            return null;
        }

        /// <summary>
        /// Moves the request one step on: new to in progress (the engineer joins it), in progress to done (with work
        /// done and work times filled). Null when moved, else the reason.
        /// </summary>
        public string ChangeState(ServiceRequest request, int stateId, Engineer by)
        {
            if (stateId != request.StateId + 1 || stateId >= ServiceRequest.StateNames.Length)
                return $"a request in state {request.StateId} cannot go to {stateId}";
            if (stateId == 2 && (ChosenTemplates(request, 2).Count == 0 || request.StartTime == null || request.EndTime == null))
                return "work done and work times are required to finish";
            if (stateId == 1)
                (request.JoinTime, request.JoinUser) = (DateTime.Now, by.Name);
            Change(request, by, "Состояние", request.RequestState, ServiceRequest.StateNames[request.StateId = stateId]);
            return null;
        }

        /// <summary>
        /// Carries out a remote command on the panel's stored state: RC_TO_STAND (metadata "hh:mm:ss") and
        /// RC_FROM_STAND put it on the test stand and take it off; RC_SIGNAL, RC_REPORT and RC_UPDATE_FIRMWARE are taken
        /// only while it is on the stand. Null when done, else the reason.
        /// </summary>
        public string Command(AlarmPanel panel, string command, string metadata, Engineer by)
        {
            var stand = panel.Stand;
            if (command is "RC_SIGNAL" or "RC_REPORT" or "RC_UPDATE_FIRMWARE" && !stand.IsInStands)
                return "the panel is not on the stand";
            switch (command)
            {
                case "RC_TO_STAND":
                    if (stand.IsInStands)
                        return "the panel is on the stand already, by " + stand.EngineerName;
                    if (!TimeSpan.TryParseExact(metadata ?? "", "hh\\:mm\\:ss", CultureInfo.InvariantCulture, out var time) || time <= TimeSpan.Zero)
                        return "a stand time hh:mm:ss is required";
                    (stand.TimeBegin, stand.TimeEnd, stand.EngineerName, stand.SignalLevel) = (DateTime.Now, DateTime.Now + time, by.Name, null);
                    panel.AddEvent("Постановка на стенд", $"{by.Name}, до {stand.TimeEnd:HH:mm:ss}");
                    return null;
                case "RC_FROM_STAND":
                    if (!stand.IsInStands)
                        return "the panel is not on the stand";
                    stand.TimeEnd = DateTime.Now;
                    panel.AddEvent("Снятие со стенда", by.Name);
                    return null;
                case "RC_SIGNAL":
                    stand.SignalLevel = panel.RadioSignal;
                    panel.AddEvent("Уровень сигнала", panel.RadioSignal.ToString());
                    return null;
                case "RC_REPORT":
                    panel.Card["last_test"] = DateTime.Now;
                    panel.AddEvent("Тестовый отчёт", "Прибор на связи", 3);
                    return null;
                case "RC_UPDATE_FIRMWARE":
                    var old = (string)panel.LunDevice["radio_version"];
                    panel.LunDevice["radio_version"] = LatestFirmware;
                    panel.AddEvent("Обновление прошивки", $"{old} → {LatestFirmware}");
                    return null;
                default:
                    return "unknown command " + command;
            }
        }

        /// <summary>The panel's zones, each with its group's name, state and time (g_message, g_status, g_time_event).</summary>
        public List<JsonObject> ZonesOf(AlarmPanel panel) => panel.Zones.Select(z =>
        {
            var zone = z.DeepClone().AsObject();
            var group = panel.Groups.Find(g => (int)g["group"] == (int)z["group"]);
            zone["g_message"] = (string)group?["name"];
            zone["g_status"] = group?["is_open"]?.DeepClone();
            zone["g_time_event"] = group?["time_event"]?.DeepClone();
            return zone;
        }).ToList();

        private string Describe(ServiceRequest request, int groupTypeId) => string.Join(";", ChosenTemplates(request, groupTypeId).Select(c =>
        {
            var template = Templates.Find(t => t.TemplateId == c.TemplateId);
            return template.GroupName + ": " + template.TemplateText + (string.IsNullOrEmpty(c.Description) ? "" : "[" + c.Description + "]");
        }));

        private static void Change(ServiceRequest request, Engineer by, string what, string oldValue, string newValue)
        {
            if ((oldValue ?? "") != (newValue ?? ""))
                request.Changelogs.Insert(0, new Changelog { ActionTime = DateTime.Now, UserName = by.Name, Description = what, OldValue = oldValue, NewValue = newValue });
        }

        private static string Format(DateTime? time) => time?.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);

        private void AddRequest(string panelId, string performer, int stateId, string problem, DateTime input, DateTime? date, DateTime? from, DateTime? till, int? problemTemplate)
        {
            var panel = Panels[panelId];
            var request = new ServiceRequest
            {
                RequestId = Requests.Count + 1, RequestNo = (1001 + Requests.Count).ToString(), StateId = stateId, Category = "Ремонт", CategoryId = 1,
                Performer = performer, InputTime = input, PanelId = panelId, PanelName = panel.Name, PanelAddress = panel.Address,
                PanelEngineer = (string)panel.Card["working_engineer"], PanelResponsible = (string)panel.Responsibles[0]["name"],
                RequestDate = date, TimeFrom = from, TimeTill = till, Additional = problem
            };
            if (stateId > 0)
                (request.JoinTime, request.JoinUser) = (input.AddHours(1), performer);
            if (problemTemplate.HasValue)
                request.Templates.Add(new ChosenTemplate { TemplateId = problemTemplate.Value, Description = "" });
            request.Problem = Describe(request, 1);
            request.Changelogs.Add(new Changelog { ActionTime = input, UserName = "Диспетчер", Description = "Заявка создана", NewValue = ServiceRequest.StateNames[0] });
            Requests.Add(request);
        }

        private void SeedPanels()
        {
            var now = DateTime.Now;
            var office = new AlarmPanel
            {
                Id = "1024", Name = "ООО «Ромашка»", Address = "ул. Ленина, 10", RadioSignal = 6,
                Card = Json($$"""
                    {"panel_id":"1024","pult":"Пульт 1","use_cameras":true,"alarm_type":"Охранная","master":"Сидоров С. С.","installer":"Монтаж-Сервис",
                    "shutoff":"Нет","last_test":"{{now.AddHours(-6):s}}","latitude":55.7522,"longtitude":37.6156,"remarks":"Ключи у охраны","additional_info":"Вход со двора",
                    "replaces":null,"remind_of_replaces":null,"working_engineer":"Иванов И. И.","contract_rent":"Договор 17/2023"}
                    """),
                LunDevice = Json("""
                    {"create_date":"2023-05-14T10:00:00","radio_version":"3.1","device_version":4,"device_state":1,"device_name":"Орлан-GSM",
                    "transmitter_name":"Объект 1024","code_group":12,"outputs":[{"num":1,"name":"Сирена","state":false},{"num":2,"name":"Лампа","state":true}],
                    "device_channels":[{"type_id":1,"name":"Коммуникатор","sim_number":"+7 900 111-22-33","operator_name":"МТС","version":2,
                    "channels_data":[{"channel_type_id":3,"name":"GPRS","channel_no":"10.8.0.24","vpn_name":"alarm-vpn","vpn_id":7},
                    {"channel_type_id":2,"name":"Голос","channel_no":"+7 900 111-22-33","pair_num":1,"bus_num":"1"}]}]}
                    """),
                Central = Json("""
                    {"transmit_num":"T-1024","device_name":"Приток-А","phone_num":"+7 495 100-10-24","code_group":3,"test_type":2,
                    "test_timeout":"1900-01-01T00:30:00","test_timeout_close":"1900-01-01T01:00:00"}
                    """),
                Groups = List($$"""
                    [{"group":1,"name":"Офис","is_open":false,"time_event":"{{now.AddHours(-14):s}}","director":"Петрова А. В. +7 900 555-01-01","responsible":"Кузнецов Д. +7 900 555-01-02","phones":"+7 495 100-10-25"},
                    {"group":2,"name":"Склад","is_open":true,"time_event":"{{now.AddHours(-2):s}}","director":"Петрова А. В. +7 900 555-01-01","responsible":"Орлов К. +7 900 555-01-03","phones":null}]
                    """),
                Zones = List("""
                    [{"zone":1,"group":1,"message":"Входная дверь","status":0,"is_patrol":false,"is_alarm_button":false,"signal_level":6,"radiozone_type_id":1},
                    {"zone":2,"group":1,"message":"Окна","status":1,"is_patrol":false,"is_alarm_button":false,"signal_level":3,"radiozone_type_id":0},
                    {"zone":3,"group":1,"message":"Тревожная кнопка","status":0,"is_patrol":false,"is_alarm_button":true,"signal_level":null,"radiozone_type_id":0},
                    {"zone":4,"group":2,"message":"Ворота склада","status":5,"is_patrol":true,"is_alarm_button":false,"signal_level":2,"radiozone_type_id":2}]
                    """),
                Responsibles = List("""
                    [{"group":1,"num":1,"name":"Петрова А. В.","phone":"+7 900 555-01-01","description":"директор"},
                    {"group":1,"num":2,"name":"Кузнецов Д.","phone":"+7 900 555-01-02","description":null},{"group":2,"num":1,"name":"Орлов К.","phone":"+7 900 555-01-03","description":"кладовщик"}]
                    """)
            };
            office.Events.AddRange(new[]
            {
                new PanelEvent { EventTime = now.AddHours(-1), Group = 1, Zone = 2, Message = "Тревога", CodeMessage = "Окна", TypeCodeId = 1, Code = "E130", Line = "GPRS" },
                new PanelEvent { EventTime = now.AddHours(-2), Group = 2, Message = "Снятие с охраны", CodeMessage = "Склад", TypeCodeId = 2, Code = "E401", Line = "GPRS", Phone = "+7 900 555-01-03" },
                new PanelEvent { EventTime = now.AddHours(-14), Group = 1, Message = "Постановка на охрану", CodeMessage = "Офис", TypeCodeId = 3, Code = "R401", Line = "Голос" }
            });
            office.Pictures.AddRange(new[]
            {
                new Picture { Type = "schema", Group = 1, PictureId = "s1", PictureData = "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEElEQVR4nGMwt/MCIgYIBQAUpgL98M2XjQAAAABJRU5ErkJggg==" },
                new Picture { Type = "schema", Group = 2, PictureId = "s2", PictureData = "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEElEQVR4nGO46WIORAwQCgAnxgVR/P1HDgAAAABJRU5ErkJggg==" },
                new Picture { Type = "photo", Group = 1, PictureId = "p1", PictureData = "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAD0lEQVR4nGNgmOQKQhAKABZ+A13TgMWXAAAAAElFTkSuQmCC" }
            });
            var pharmacy = new AlarmPanel
            {
                Id = "2048", Name = "Аптека № 5", Address = "пр. Мира, 25", RadioSignal = 4,
                Card = Json("""
                    {"panel_id":"2048","pult":"Пульт 2","use_cameras":false,"alarm_type":"Охранно-пожарная","master":"Смирнов В. П.","installer":"Монтаж-Сервис",
                    "shutoff":"Да","last_test":null,"latitude":null,"longtitude":null,"remarks":null,"additional_info":null,"replaces":"Замена АКБ 2022",
                    "remind_of_replaces":"2025","working_engineer":"Петров П. П.","contract_rent":null}
                    """),
                LunDevice = Json("""
                    {"create_date":"2022-11-02T09:00:00","radio_version":"2.8","device_version":2,"device_state":4,"device_name":"Орлан-Радио",
                    "transmitter_name":"Объект 2048","code_group":5,"outputs":[],"device_channels":[{"type_id":2,"name":"SIM 1","sim_number":"+7 900 222-33-44","operator_name":"Билайн",
                    "channels_data":[{"channel_type_id":1,"name":"CSD","channel_no":"+7 900 222-33-44"},{"channel_type_id":4,"name":"Интернет","channel_no":"85.1.2.3"}]}]}
                    """),
                Central = Json("""{"transmit_num":"T-2048","device_name":"Приток-Б","phone_num":"+7 495 100-20-48","code_group":1,"test_type":0}"""),
                Groups = List("""[{"group":1,"name":"Торговый зал","is_open":null,"time_event":null,"director":"Смирнов В. П. +7 900 555-02-01","responsible":"Смирнов В. П. +7 900 555-02-01","phones":null}]"""),
                Zones = List("""
                    [{"zone":1,"group":1,"message":"Дымовой датчик","status":3,"is_patrol":false,"is_alarm_button":false,"signal_level":4,"radiozone_type_id":0},
                    {"zone":2,"group":1,"message":"Витрина","status":6,"is_patrol":false,"is_alarm_button":false,"signal_level":null,"radiozone_type_id":0}]
                    """),
                Responsibles = List("""[{"group":1,"num":1,"name":"Смирнов В. П.","phone":"+7 900 555-02-01","description":"заведующий"}]""")
            };
            pharmacy.Events.Add(new PanelEvent { EventTime = now.AddDays(-1), Group = 1, Zone = 1, Message = "Пожар", CodeMessage = "Дымовой датчик", TypeCodeId = 1, Code = "E110", Line = "CSD" });
            Panels[office.Id] = office;
            Panels[pharmacy.Id] = pharmacy;
        }

        private static JsonObject Json(string json) => JsonNode.Parse(json).AsObject();

        private static List<JsonObject> List(string json) => JsonNode.Parse(json).AsArray().Select(n => n.AsObject()).ToList();
    }
}
