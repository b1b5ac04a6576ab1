using MobileApp.Converters.Json;
using MobileApp.Helpers;
using MobileApp.Resources;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace MobileApp.Model
{
    /// <summary>
    /// Notifier or concentrator device with its channels, outputs and a numeric state mapped to
    /// text and colour.
    /// </summary>
    public class PanelLunDevice
    {
        /// <summary>
        /// Изменения оповещателя
        /// </summary>
        [JsonProperty("create_date")]
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// Версия прибора радиоканального оповещателя/концентратора
        /// </summary>
        [JsonProperty("radio_version")]
        public string RadioVersion { get; set; }

        /// <summary>
        /// Номер привязки в приемнике
        /// </summary>
        [JsonProperty("device_version")]
        public int? DeviceVersion { get; set; }

        /// <summary>
        /// Состояние
        /// </summary>
        [JsonProperty("device_state")]
        public int? DeviceState { get; set; }

        /// <summary>
        /// Название в приемнике
        /// </summary>
        [JsonProperty("device_name")]
        public string DeviceName { get; set; }

        /// <summary>
        /// Название в передатчике
        /// </summary>
        [JsonProperty("transmitter_name")]
        public string TransmitterName { get; set; }

        /// <summary>
        /// Double_code
        /// </summary>
        [JsonProperty("code_group")]
        public int? CodeGroup { get; set; }

        /// <summary>
        /// Ответ на команду - Каналы
        /// </summary>
        [JsonProperty("device_channels"), JsonConverter(typeof(JsonListObjectConverter<DeviceChannels>))]
        public ObservableCollection<DeviceChannels> DeviceChannels { get; set; }

        /// <summary>
        /// Выходы 
        /// </summary>
        [JsonProperty("outputs"), JsonConverter(typeof(JsonListObjectConverter<PanelOutput>))]
        public ObservableCollection<PanelOutput> Outputs { get; set; }

        /// <summary>
        /// Выходы получить
        /// </summary>
        [JsonIgnore]
        public string OutputsData
        {
            get
            {
                // A null Outputs, for example when the server omits "outputs", or an empty
                // list gives an empty string.
                if (Outputs == null)
                {
                    return string.Empty;
                }

                var list = Outputs.Select(o => $"{o.Num}. {o.Name}").ToList();
                // Example: outputs 1 "Siren" and 2 "Lamp" become "1. Siren" and "2. Lamp" on
                // separate lines.
                return string.Join(Environment.NewLine, list);
            }
        }

        /// <summary>
        /// Получить состояние прибора в текстовом видее
        /// </summary>
        [JsonIgnore]
        public string DeviceStateString
        {
            get
            {
                if (!DeviceState.HasValue)
                {
                    return string.Empty;
                }

                // States 1 and 3 share a label, as do 2 and 5; state 4 is locked with the voice
                // channel disabled, and any other value shows no text.
                switch (DeviceState.Value)
                {
                    case 1:
                        case 3:
                        return AppResource.LockToTheCMS;
                        
                    case 4:
                        return AppResource.LockVoiceChannelDisable;

                    case 2:
                        case 5:
                        return AppResource.Disable;

                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Цвет состояния прибора
        /// </summary>
        [JsonIgnore]
        public string DeviceStateTextColor
        {
            get
            {
                if (!DeviceState.HasValue)
                {
                    return AppConstants.BlackColor;
                }

                // The grouping follows DeviceStateString: locked states 1, 3 and 4 use one colour,
                // disabled states 2 and 5 another.
                switch (DeviceState.Value)
                {
                    case 1:
                        case 3:
                        case 4:
                        return AppConstants.FinishRequestColor;

                    case 2:
                        case 5:
                        return AppConstants.NewRequestColor;

                    default:
                        return AppConstants.BlackColor;
                }
            }
        }
    }
}
