using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Infoobmen;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SQLite;

namespace MobileApp
{
    public partial class Entity
    {
        /// <summary>
        /// A table the phone syncs from the server. The row class names the method
        /// "{TableType}.{class}.get" (e.g. "Department.Lesson.get"), and the rows of the reply are
        /// written to the local table of the same class.
        /// </summary>
        public abstract class APISync : IUpdateTableResponse
        {
            /// <summary>
            /// The group of the table on the server: by default a pupil's own data (User).
            /// </summary>
            [Ignore, JsonIgnore]
            public virtual APITableType TableType => APITableType.User;

            [Ignore, JsonIgnore]
            public string Method => TableType + "." + GetType().Name + ".get";

            /// <summary>
            /// Dates come as "dd.MM.yyyy H:mm:ss" (e.g. "01.09.2023 8:00:00"); ISO dates are read too.
            /// </summary>
            protected static readonly JsonConverter[] converters = { new IsoDateTimeConverter { DateTimeFormat = "dd.MM.yyyy H:mm:ss" } };

            /// <summary>
            /// Reads the reply's rows as this table's class and writes them to the local table (a row
            /// with a stored Id replaces it). The result holds every row of the reply; first marks a
            /// full reload and changes nothing in how rows are written. The rows are written without a
            /// transaction of their own: the one FullMutex connection takes no lock for writes, and
            /// two flows' savepoints nesting on it would lose a reply.
            /// </summary>
            public virtual async Task<UpdateTableResponse> InserOrUpdateJSON(APISync obj, string str, bool first = false)
            {
                var listType = typeof(List<>).MakeGenericType(obj.GetType());
                var rows = string.IsNullOrEmpty(str) ? null : (IList)JsonConvert.DeserializeObject(str, listType, converters);
                var result = rows?.Cast<APISync>().ToList() ?? new List<APISync>();
                if (result.Count > 0)
                {
                    var db = AppSetting.Get.dbClassAsync;
                    await db.CreateTableAsync(obj.GetType());
                    await db.InsertAllAsync(result, "OR REPLACE", false);
                }
                return new UpdateTableResponse { result = result };
            }

            /// <summary>
            /// Sends urlParameters (and data, when given, as the "data" parameter) to the method
            /// functionName + addUrl and treats the reply as rows of this table.
            /// </summary>
            public async Task<UpdateTableResponse> PostInfo(string functionName, Dictionary<string, string> urlParameters, string data = null, string addUrl = null)
            {
                var parameters = new Dictionary<string, string>(urlParameters ?? new Dictionary<string, string>());
                if (data != null)
                    parameters["data"] = Uri.EscapeDataString(data);
                var request = new BasicRequest { Action = new BasicAction { Element = this, Method = functionName + addUrl, Parametr = parameters } };
                var response = await new ProcessingClient().Infoobmen(request);
                if (response == null || response.Action.APIStatus == null || response.Action.isHasError)
                    return new UpdateTableResponse();
                return await InserOrUpdateJSON(this, response.Action.Result);
            }
        }
    }
}
