using MobileApp.Helpers;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace MobileApp.Model
{
    /// <summary>
    /// Событие приемника
    /// </summary>
    public class PanelEvent
    {
        /// <summary>
        /// Время
        /// </summary>
        [JsonProperty("event_time")]
        public DateTime EventTime { get; set; }

        /// <summary>
        /// Группа
        /// </summary>
        [JsonProperty("group")]
        public int? Group { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// ШС
        /// </summary>
        [JsonProperty("zone")]
        public int? Zone { get; set; }

        /// <summary>
        /// Тип события
        /// </summary>
        [JsonProperty("type_code_id")]
        public int? TypeCodeId { get; set; }

        /// <summary>
        /// Линия
        /// </summary>
        [JsonProperty("line")]
        public string Line { get; set; }

        /// <summary>
        /// Описание события
        /// </summary>
        [JsonProperty("code_message")]
        public string CodeMessage { get; set; }

        /// <summary>
        /// Код события
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// Телефон
        /// </summary>
        [JsonProperty("phone")]
        public string Phone { get; set; }

        /// <summary>
        /// Получить цвет события
        /// </summary>
        [JsonIgnore]
        public string GetEventColor
        {
            get
            {
                // The first entry whose TypeCode matches wins; a null TypeCodeId matches only an
                // entry whose TypeCode is also null.
                EventTypeColor item = EventTypeColors.EventTypeColorsList.FirstOrDefault(c => c.TypeCode == TypeCodeId);

                if (item == null)
                {
                    // Fallback so unknown event types still get a background colour.
                    return "LightGray";
                }

                return item.Color;
            }
        }

        /// <summary>
        /// Получить цвет текста события
        /// </summary>
        [JsonIgnore]
        public string GetEventTextColor
        {
            get
            {
                // Unlike the background colour there is no fallback, so an unknown type yields
                // null.
                return EventTypeColors.EventTypeColorsList.FirstOrDefault(c => c.TypeCode == TypeCodeId)?.TextColor;
            }
        }
    }
}
