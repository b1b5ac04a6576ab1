/*
 * Holds a language update reply: the null-to-empty status triple and a data block with the
 * language string.
 */
namespace MobileApp.Model
{
    public class UpdateLanguageResponse
    {
        public string Status
        {
            get { return _Status; }
            set { _Status = value ?? string.Empty; }
        }

        private string _Status = string.Empty;

        public string StatusCode
        {
            get { return _StatusCode; }
            set { _StatusCode = value ?? string.Empty; }
        }

        private string _StatusCode = string.Empty;

        public string Message
        {
            get { return _Message; }
            set { _Message = value ?? string.Empty; }
        }

        private string _Message = string.Empty;
        /// <summary>
        /// Unlike the status strings, ResponseData and its Language stay null until they are
        /// assigned.
        /// </summary>
        public UpdateLanguageResponseData ResponseData { get; set; }
    }

    public class UpdateLanguageResponseData
    {
        public string Language { get; set; }
    }
}
