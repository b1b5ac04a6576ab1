/*
 * Sends an HTTP GET to AppSetting.stringConnection with Method appended and reads the whole
 * response body as a string. It then parses that text as a JSON list of Room entities and returns
 * the raw text.
 */
using System.Collections.Generic;
using System.Net;

namespace MobileApp
{
    class GetData
    {
        public string Method;
        public GetData(string method)
        {
            Method = method;
        }
        public string Execute()
        {
            var _str = "";
            _str = Get();
            Deserilalizer(_str);
            return _str;
        }

        string Get()
        {
            string str = "";
            // The URL is the two strings joined as they are, with no separator added between them.
            var request = WebRequest.Create(AppSetting.stringConnection + Method);
            request.Method = "GET";
            request.ContentType = "application/json";
            // For an HTTP response with an error status, GetResponse throws a WebException, so
            // Execute returns nothing.
            var response = request.GetResponse();
            using (var dataStream = response.GetResponseStream())
            {
                using (var reader = new System.IO.StreamReader(dataStream))
                {
                    str = reader.ReadToEnd();
                }
            }
            response.Close();
            return str;
        }


        void Deserilalizer(string str)
        {
            Newtonsoft.Json.JsonConvert.DeserializeObject<List<Entity.Room>>(str);
        }

    }
}
