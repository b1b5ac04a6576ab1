/*
 * Fetches API data by turning a BasicRequest into a GET query string that is appended to
 * AppSetting.stringConnection, then reading the response body as text. Upload calls SendRequest
 * with five retries and turns a final failure into null. SendRequest builds the query and retries
 * by calling itself. GetContent performs the HTTP GET, and on failure it also updates shared
 * AppSetting state before rethrowing.
 */
using static MobileApp.Entity;
using MobileApp.Infoobmen;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp.Infoobmen
{
    class Uploader
    {
        private string _codeTable = "utf-8";
        private string _targetUrl = string.Empty;
        private int _timeout = 30000;

        public string CodeTable
        {
            set
            {
                this._codeTable = value;
            }
        }

        public string TargetUrl
        {
            set
            {
                this._targetUrl = value;
            }
        }

        public int Timeout
        {
            set
            {
                this._timeout = value;
            }
        }
        /// <summary>
        /// Returns the response text, or null once every attempt has failed, so callers check for
        /// null instead of catching.
        /// </summary>
        public async Task<String> Upload(BasicRequest req)
        {
            string str = null;
            try
            {
                str = await this.SendRequest(req, 5);
            }
            catch
            {
                return null;
            }
            return str != null ? str : null;
        }
        #region Отправка  данных через DLL

        /// <summary>
        /// Retries count down from AttempCount, so the default of 5 allows up to six attempts in
        /// total before the last exception is wrapped and thrown. Each failed attempt repeats
        /// GetContent's side effects.
        /// </summary>
        private async Task<string> SendRequest(BasicRequest request, int AttempCount = 5)
        {
            BasicRequest originalBasicRequest = request;
            try
            {
                // The method name comes from Action.Method if it is set, otherwise from
                // Element.Method, where User.UserFiles.get and Teacher.TeacherFiles.get are
                // rewritten to User.Files.get and Teacher.Files.get. A '?' is always appended.
                string parameters = (request?.Action?.Method != null ? request.Action.Method : request?.Action?.Element?.Method == "User.UserFiles.get" ? "User.Files.get" :  request?.Action?.Element?.Method == "Teacher.TeacherFiles.get" ? "Teacher.Files.get":  request?.Action?.Element?.Method) + "?";
                int num = 0;
                // Joins parameters as key=value pairs separated by '&', with no separator after
                // the last pair; for example, {a:1, b:2} gives "a=1&b=2". Keys and values are
                // appended as given, without encoding.
                if (request?.Action?.Parametr != null)
                {
                    foreach (KeyValuePair<string, string> keyValuePair in request.Action.Parametr)
                    {
                        ++num;
                        if (request.Action.Parametr.Count != num)
                        {
                            parameters = parameters + keyValuePair.Key + "=" + keyValuePair.Value + "&";
                        }
                        else
                        {
                            parameters = parameters + keyValuePair.Key + "=" + keyValuePair.Value;
                        }
                    }
                }

                return await GetContent(AppSetting.stringConnection + parameters);
            }
            catch (WebException ex)
            {
                if (AttempCount > 0)
                    return await this.SendRequest(originalBasicRequest, --AttempCount);
                throw new Exception(string.Empty, ex);
            }
            catch (Exception ex)
            {
                if (AttempCount > 0)
                    return await this.SendRequest(originalBasicRequest, --AttempCount);
                throw new Exception(string.Empty, ex);
            }
        }

        public static async Task<string> GetContent(string url)
        {
            // Sets a Timeout of 15000 ms and a ReadWriteTimeout of 20000 ms; only status OK
            // returns text.
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.Method = "GET";
            webRequest.Timeout = 15000;
            webRequest.ReadWriteTimeout = 20000;
            webRequest.ContentType = "text/json";
            try
            {
                WebResponse response = await webRequest.GetResponseAsync();
                using (HttpWebResponse webResponse = (HttpWebResponse)response)
                {
                    if (webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        string responseText;
                        using (Stream stream = webResponse.GetResponseStream())
                        {
                            using (StreamReader reader = new StreamReader(stream))
                            {
                                responseText = await reader.ReadToEndAsync();
                            }
                        }
                        return responseText;
                    }

                    // Thrown inside the try, so a non-OK status is handled the same way as a
                    // network error.
                    throw new Exception(
                        $"Status code: [{webResponse.StatusCode}]; Status description: [{webResponse.StatusDescription}]");
                }
            }
            catch (Exception)
            {
                // Any failure marks the network as inactive. The status text and toast are skipped
                // while callPushService is set, but the exception is always rethrown so
                // SendRequest can retry.
                AppSetting.activeNetwork = false;                
                if (!AppSetting.callPushService)//при отправке ответов не показывать сообщ
                {
                    AppSetting.apiStatus = "Ошибка получения данных с API";
                    DependencyService.Get<IToastMessage>().LongAlert(AppSetting.apiStatus);
                }

                throw;
            }
            finally
            {
                // Runs after both success and failure, including after the body has been read.
                webRequest?.Abort();
            }
        }
        #endregion
    }
}
