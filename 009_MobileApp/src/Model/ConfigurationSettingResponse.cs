/*
 * Wraps the settings reply in a status, a status code and a message. Each string starts empty, and
 * its setter turns null into an empty string, so the getters return text.
 */
namespace MobileApp.Model
{
    public class ConfigurationSettingResponse
    {
        private string _Status = string.Empty;
        public string Status
        {
            get { return _Status; }
            set
            {
                if (value == null)
                {
                    _Status = string.Empty;
                    return;
                }
                _Status = value;
            }
        }

        private string _StatusCode = string.Empty;
        public string StatusCode
        {
            get { return _StatusCode; }
            set
            {
                if (value == null)
                {
                    _StatusCode = string.Empty;
                    return;
                }
                _StatusCode = value;
            }
        }

        private string _Message = string.Empty;
        public string Message
        {
            get { return _Message; }
            set
            {
                if (value == null)
                {
                    _Message = string.Empty;
                    return;
                }
                _Message = value;
            }
        }

        /// <summary>
        /// The settings payload has no guard and stays null until assigned, so check it for null
        /// before reading a setting.
        /// </summary>
        public ConfigurationSettingResponseData ResponseData { get; set; }
    }
}
