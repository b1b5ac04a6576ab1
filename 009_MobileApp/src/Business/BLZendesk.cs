/*
 * Creates a support ticket by serializing the request to JSON and POSTing it to a gateway URL read
 * from app settings. The reply is deserialized into ResponseTicket inside the method, and nothing
 * goes back to the caller.
 */
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net;
using ZendeskApp.Model;

namespace MobileApp.Business
{
    public class BLZendesk
    {
        /// <summary>
        /// Calls createTicket function
        /// </summary>
        public static void CreateZendeskTicket(RequestTicket requestTicket)
        {
            using (var client = new WebClient())
            {
                // ServicePointManager is process-wide, so this TLS 1.1/1.2 setting affects every
                // later connection in the app domain, not only this client.
                System.Net.ServicePointManager.SecurityProtocol =
               SecurityProtocolType.Tls11
             | SecurityProtocolType.Tls12;
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(requestTicket);
                client.Headers.Add(HttpRequestHeader.ContentType, "application/json");
                // If the setting is missing, the value is null and the Uri constructor throws
                // ArgumentNullException.
                Uri u = new Uri(ConfigurationManager.AppSettings["WCFGatewayZendeskUrlForCreateTicket"]);
                // UploadString blocks until the reply arrives and throws WebException on a failed
                // or non-success response.
                var response = client.UploadString(u, "POST", json);
                ResponseTicket responseTicket = JsonConvert.DeserializeObject<ResponseTicket>(response);
            }
        }
    }
}
