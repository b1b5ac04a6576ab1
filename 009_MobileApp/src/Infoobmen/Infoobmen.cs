/*
 * Sends sync requests to the server and turns the JSON replies into local table updates.
 * DataSender.Import wraps an APISync element and its parameters in a BasicRequest.
 * ProcessingClient.Infoobmen uploads it through a new Uploader and parses the reply's "result" and
 * "error" nodes into a BasicResponse, and Import passes the result text to the element's
 * InserOrUpdateJSON. Infoobmen and GetApiData return null at once unless AppSetting.activeNetwork
 * is true, and Connection.IsAvailable sets that flag, so it has to run first. A failure at any
 * step ends as a null response or an empty UpdateTableResponse.
 */
using static MobileApp.Entity;
using MobileApp.Infoobmen;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;


namespace MobileApp.Infoobmen
{
    public class BasicRequest
    {
        public BasicAction Action;
    }

    public class BasicAction {

        public Entity.APISync Element { set; get; }

        /// <summary>
        /// Request parameters as key/value pairs, such as the token and departmentId that
        /// TabelModel sends.
        /// </summary>
        public Dictionary<string, string> Parametr { get; set; }


        public string Method { get; set; }

    }

    public class BasicResponse
    {
        /// <summary>
        /// Created up front so the parsers can assign Action fields straight after constructing the
        /// response.
        /// </summary>
        public BasicActiont Action { set; get; } = new BasicActiont();
    }

    public class BasicActiont
    {
        public Entity.APISync Element { get; set; }
        /// <summary>
        /// Derived from Element, so it is an empty string when Element or its Method is null.
        /// </summary>
        public string Method {
            get
            {
                return Element?.Method ?? "";
            }
        }


        /// <summary>
        /// The whole raw reply text, while Result holds only the text of its "result" node.
        /// </summary>
        public string Response { get; set; }

        public string Result { get; set; }

        public APIStatus APIStatus { set; get; }

        /// <summary>
        /// Reads APIStatus without a null check, so APIStatus must be set first; in Import, a reply
        /// whose "error" node could not be parsed lands in the catch and gives an empty
        /// UpdateTableResponse.
        /// </summary>
        public bool isHasError
        {
            get { return this.APIStatus.isHasError; }
        }
    }

    public class UpdateTableResponse
    {
        public List<APISync> result;

        /// <summary>
        /// True only when result is non-null and has at least one item.
        /// </summary>
        public bool needUpdate
        {
            get { return result != null && result.Count > 0; }
        }
    }


    public static class Connection
    {
        /// <summary>
        /// Checks device connectivity, then remote reachability on port 80 with a 6000 ms timeout,
        /// and stores the outcome in AppSetting.activeNetwork on every path. An exception counts as
        /// unreachable.
        /// </summary>
        public static async Task<bool> IsAvailable()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                try
                {
                    if (await CrossConnectivity.Current.IsRemoteReachable(Environment.GetEnvironmentVariable("SCHOOL_API_URL") ?? "https://api.school-diary.example", 80, 6000))
                    { AppSetting.activeNetwork = true; return true; }
                    else { AppSetting.activeNetwork = false; return false; }
                }
                catch
                {
                    AppSetting.activeNetwork = false;
                        return false;
                }
            }else { AppSetting.activeNetwork = false; return false; }
        }
    }


    class DataSender
    {
        public ProcessingClient client = new ProcessingClient();

        /// <summary>
        /// Returns whatever InserOrUpdateJSON builds when a reply arrives without an error status.
        /// Otherwise it returns an empty response.
        /// </summary>
        public async Task<UpdateTableResponse> Import(APISync type, Dictionary<string, string> Parametrs, bool first = false)
        {
            try
            {
                BasicRequest req = new BasicRequest()
                {
                    Action = new BasicAction()
                    {
                        Element = type,

                        Parametr = Parametrs
                    }
                };
                BasicResponse res = null;

                    res = await client.Infoobmen(req);


                if (res != null && !res.Action.isHasError)
                {
                    // The first flag is passed through unchanged to the element's own JSON
                    // insert/update.
                    return await type.InserOrUpdateJSON(type, res.Action.Result, first);
                }
            }
            catch (Exception e)
            {
            }

            // result stays null here, so needUpdate is false for callers.
            return new UpdateTableResponse();
        }


        /// <summary>
        /// Parses the same fields as Infoobmen but sets no Element. A missing "result" node makes
        /// ToString throw inside the inner try, so Result stays null, whereas Infoobmen stores ""
        /// in that case.
        /// </summary>
        public static async Task<BasicResponse> GetApiData(string url)
        {
            try
            { 
            if (!AppSetting.activeNetwork) return null;

                string ResponseString = await Uploader.GetContent(url);
                BasicResponse res = new BasicResponse() { };
                res.Action.Response = ResponseString;
                // A reply that is not JSON throws here and the outer catch returns null.
                var data = JToken.Parse(ResponseString);
                try { res.Action.Result = data["result"].ToString(); } catch { }
                try { res.Action.APIStatus = JsonConvert.DeserializeObject<APIStatus>(data["error"].ToString()); }
                catch { }
                return res;
            }
            catch { return null; }
        }
    }


    /// <summary>
    /// Immutable status taken from the reply's "error" node; deserialization has to go through the
    /// constructor because the backing fields are readonly.
    /// </summary>
    public class APIStatus
    { 
        private readonly string _description;
        private readonly int _code;

        public string GetDescription
        {
            get { return _description; }
        }

        public int Code
        {
            get { return _code; }
        }

        public bool isHasError
        {
            get
            {
                // Any code other than 200 counts as an error, for example 404 gives true; a status
                // built without a code defaults to 200 and has no error.
                if(_code != 200)
                return true;
                else { return false; }
            }
        }


        public APIStatus(string description, int Code = 200)
        {
            _description = description;
            _code = Code;
        }
    }


    public class ProcessingClient
    {

        static UTF8Encoding UTF8 = new UTF8Encoding(false);

        /// <summary>
        /// A new Uploader is built for each call and reads AppSetting.stringConnection at that
        /// moment.
        /// </summary>
        Uploader createUploader()
        {
            return new Uploader()
            {
                TargetUrl = AppSetting.stringConnection,
                Timeout = 20000
            };
        }

        /// <summary>
        /// Returns null when the network flag is false, when the upload returns null, or when the
        /// reply is not JSON. Element is copied from the request so the response's Method matches
        /// it.
        /// </summary>
        public async Task<BasicResponse> Infoobmen(BasicRequest req)
        {
            if (!AppSetting.activeNetwork) return null;
            string ResponseString = null;

                ResponseString = await createUploader().Upload(req);
            if (ResponseString == null) { return null; }

            try
            {
                BasicResponse res = new BasicResponse() { };
                res.Action.Element = req.Action.Element;
                res.Action.Response = ResponseString;
                var data = JToken.Parse(ResponseString);
                // A missing "result" node gives an empty string rather than null.
                try { res.Action.Result = data["result"]?.ToString() ?? ""; } catch { }
                // If "error" is missing, ToString on null throws, the exception is swallowed and
                // APIStatus stays null.
                try { res.Action.APIStatus = JsonConvert.DeserializeObject<APIStatus>(data["error"].ToString()); } catch { }
                return res;
            }
            catch { return null; }
        }
    }

}
