/*
 * Holds a transmitter record read from JSON and derives display values from its numeric test type.
 * TestTypeName uses TestType as a zero-based index into _testTypesList. IsShowIndividualTest and
 * IsShowArmStateTest compare TestType against the same indexes. Reordering that list therefore
 * changes the text shown and breaks the match with those flags.
 */
using MobileApp.Converters.Json;
using MobileApp.Helpers;
using MobileApp.Resources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MobileApp.Model
{
    public class PanelCentral
    {
        /// <summary>
        /// Id передатчика
        /// </summary>
        [JsonProperty("transmit_num")]
        public string TransmitNum { get; set; }

        /// <summary>
        /// Название передатчика
        /// </summary>
        [JsonProperty("device_name")]
        public string DeviceName { get; set; }

        /// <summary>
        /// Телефон
        /// </summary>
        [JsonProperty("phone_num")]
        public string PhoneNum { get; set; }

        /// <summary>
        /// Код открытия
        /// </summary>
        [JsonProperty("code_group")]
        public int? CodeGroup { get; set; }

        /// <summary>
        /// Тип проверки
        /// </summary>
        [JsonProperty("test_type")]
        public int? TestType { get; set; }

        /// <summary>
        /// Время контролиря
        /// </summary>
        [JsonProperty("test_timeout")]
        public DateTime? TestTimeout { get; set; }

        /// <summary>
        /// Последняя проверка
        /// </summary>
        [JsonProperty("test_timeout_close")]
        public DateTime? TestTimeOutClose { get; set; }

        /// <summary>
        /// Order matters: index 0 is TestTypeOneOfDay, 1 is TestTypeNotTesting, 2 is
        /// TestTypeIndividual and 3 is TestTypeBySecureState. Every instance builds its own copy.
        /// </summary>
        private List<string> _testTypesList = new List<string>()
        {
            AppResource.TestTypeOneOfDay,
            AppResource.TestTypeNotTesting,
            AppResource.TestTypeIndividual,
            AppResource.TestTypeBySecureState
        };

        /// <summary>
        /// Тип проверки в виде строки
        /// </summary>
        [JsonIgnore]
        public string TestTypeName
        {
            get
            {
                try
                {
                    // For example, TestType 2 gives TestTypeIndividual. A negative value or one
                    // above 3 makes ElementAt throw ArgumentOutOfRangeException, and the catch
                    // turns that into an empty string.
                    return TestType.HasValue ? _testTypesList.ElementAt(TestType.Value) : string.Empty;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        public bool IsShowIndividualTest
        {
            // Value 2 is the index of TestTypeIndividual in _testTypesList, so this flag and
            // TestTypeName agree.
            get { return TestType == 2; }
        }

        public bool IsShowArmStateTest
        {
            get { return TestType == 3; }
        }
    }
}
