/*
 * Holds one zone's state from JSON and maps its raw codes to display text and colors. Status is
 * cast to ZoneStatus for both the status label and the status color. RadioZoneTypeid is cast to
 * RadioZoneType, and SignalLevel drives both a text value and a color. Any code the switches do
 * not list falls back to "-", an empty string or "Transparent". New enum members therefore need
 * cases added in both status switches, or they show blank and transparent.
 */
using MobileApp.Enums;
using MobileApp.Helpers;
using Newtonsoft.Json;
using System;

namespace MobileApp.Model
{
    public class PanelZone
    {
        [JsonProperty("zone")]
        public int Zone { get; set; }

        [JsonProperty("group")]
        public int Group_ { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("status_time")]
        public DateTime? StatusTime { get; set; }

        [JsonProperty("is_patrol")]
        public bool IsPatrol { get; set; }

        [JsonProperty("is_alarm_button")]
        public bool IsAlarmButton { get; set; }

        [JsonProperty("is_patrol_inspection_system")]
        public bool IsPatrolInspectionSystem { get; set; }

        [JsonProperty("last_patrol_inspection")]
        public DateTime? LastPatrolInspection { get; set; }

        [JsonProperty("is_violation_patrol_control")]
        public bool IsViolationPatrolControl { get; set; }

        [JsonProperty("is_bypass")]
        public bool IsBypass { get; set; }

        [JsonProperty("signal_level")]
        public int? SignalLevel { get; set; }

        [JsonIgnore]
        public string GetSignalLevelString
        {
            get
            {
                // A missing level shows as "-" rather than an empty cell. Otherwise the plain
                // number is shown, for example 4 gives "4".
                if (!SignalLevel.HasValue)
                {
                    return "-";
                }

                return SignalLevel.Value.ToString();
            }
        }

        [JsonProperty("interval_patrol_inspection")]
        public DateTime? IntervalPatrolInspection { get; set; }

        [JsonProperty("type_schedule")]
        public int TypeSchedule { get; set; }

        [JsonProperty("g_message")]
        public string GMessage { get; set; }

        [JsonProperty("g_status")]
        public bool? GStatus { get; set; }

        [JsonProperty("has_alarm")]
        public bool? HasAlarms { get; set; }

        [JsonProperty("g_time_event")]
        public DateTime? GTimeEvent { get; set; }

        [JsonProperty("ip_cameras_exists")]
        public bool IPCamerasExists { get; set; }

        [JsonProperty("radiozone_type_id")]
        public int RadioZoneTypeid { get; set; }

        [JsonIgnore]
        public string GetStringNameOfRadioZoneType
        {
            get
            {
                // Only ZT_ENTER and ZT_PASS have labels. Any other id, including values outside
                // the enum, shows "-".
                switch ((RadioZoneType)RadioZoneTypeid)
                {
                    case RadioZoneType.ZT_ENTER:
                        return Resources.AppResource.EnterZoneType;

                    case RadioZoneType.ZT_PASS:
                        return Resources.AppResource.PassZoneType;

                    default:
                        return "-";
                }
            }
        }

        [JsonIgnore]
        public string GetStringNameOfStatus
        {
            get
            {
                // The same seven ZoneStatus cases appear in GetColorOfStatus. Any status not
                // listed here, for example a value the enum does not define, gives an empty
                // string.
                switch ((ZoneStatus)Status)
                {
                    case ZoneStatus.Zone_Restore:
                        return Resources.AppResource.Norm;

                    case ZoneStatus.Zone_Alarm:
                        return Resources.AppResource.Alarm;

                    case ZoneStatus.Zone_RestoreWithoutAlarm:
                        return Resources.AppResource.NormalNoAlarm;

                    case ZoneStatus.Zone_Fire:
                        return Resources.AppResource.Fire;

                    case ZoneStatus.Zone_RestoreWithoutFire:
                        return Resources.AppResource.NormalNoFire;

                    case ZoneStatus.Zone_Trouble:
                        return Resources.AppResource.Trouble;

                    case ZoneStatus.Zone_Off:
                        return Resources.AppResource.ZoneOff;

                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Цвет состояния шлейфа
        /// </summary>
        [JsonIgnore]
        public string GetColorOfStatus
        {
            get
            {
                // Alarm and fire share red. The restore-without-alarm, restore-without-fire and
                // trouble states share yellow. An unlisted status is drawn transparent, matching
                // the empty label above.
                switch ((ZoneStatus)Status)
                {
                    case ZoneStatus.Zone_Restore:
                        return "Green";

                    case ZoneStatus.Zone_Alarm:
                        return "Red";

                    case ZoneStatus.Zone_RestoreWithoutAlarm:
                        return "Yellow";

                    case ZoneStatus.Zone_Fire:
                        return "Red";

                    case ZoneStatus.Zone_RestoreWithoutFire:
                        return "Yellow";

                    case ZoneStatus.Zone_Trouble:
                        return "Yellow";

                    case ZoneStatus.Zone_Off:
                        return "Blue";

                    default:
                        return "Transparent";
                }
            }
        }

        /// <summary>
        /// Цвет по уровню сигнала
        /// </summary>
        [JsonIgnore]
        public string GetColorBySignalLevel
        {
            get
            {
                // Switching on the nullable value means a null SignalLevel matches no case and
                // falls to the empty string. Levels 0–2 get the alarm color, 3–4 the restore color
                // and 5–7 the open color. For example, level 6 gives EVENT_COLOR_FOR_OPEN, and 8
                // or a negative level gives an empty string.
                switch (SignalLevel)
                {
                    case 0:
                        case 1:
                        case 2:
                        return AppConstants.EVENT_COLOR_FOR_ALARM;

                    case 3:
                        case 4:
                        return AppConstants.EVENT_COLOR_FOR_RESTORE;

                    case 5:
                        case 6:
                        case 7:
                        return AppConstants.EVENT_COLOR_FOR_OPEN;
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
