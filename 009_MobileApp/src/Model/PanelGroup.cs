/*
 * Holds one panel group's state and contact fields from JSON. Two read-only properties turn the
 * nullable IsOpen into a label and a matching color, so the text and color always agree.
 */
using Newtonsoft.Json;
using System;

namespace MobileApp.Model
{
    public class PanelGroup
    {
        [JsonProperty("group")]
        public int Group_ { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("is_open")]
        public bool? IsOpen { get; set; }

        [JsonProperty("time_event")]
        public DateTime? TimeEvent { get; set; }

        [JsonProperty("director")]
        public string Director { get; set; }

        [JsonProperty("responsible")]
        public string Responsible { get; set; }

        [JsonProperty("phones")]
        public string Phones { get; set; }

        /// <summary>
        /// Получить состояние группы в виде строки
        /// </summary>
        [JsonIgnore]
        public string GroupStateString
        {
            get
            {
                // IsOpen true gives Disarm, false gives Arm, and null gives Unknown. When
                // TimeEvent is set, a new line follows with the time in DefaultDateTimeFormat. So
                // a group with IsOpen false and a time gives two lines, Arm and then the formatted
                // time.
                return (IsOpen.HasValue ? (IsOpen.Value ? Resources.AppResource.Disarm : Resources.AppResource.Arm) : Resources.AppResource.Unknown) + (TimeEvent.HasValue ? Environment.NewLine + TimeEvent.Value.ToString(Helpers.DateTimeHelper.DefaultDateTimeFormat) : string.Empty);
            }
        }

        /// <summary>
        /// Получить цвет состояния группы
        /// </summary>
        [JsonIgnore]
        public string GroupStateColor
        {
            get
            {
                // A null IsOpen is the Unknown case in GroupStateString and is shown in black.
                if (!IsOpen.HasValue)
                {
                    return "Black";
                }

                return IsOpen.Value ? "Green" : "Blue";
            }
        }
    }
}
