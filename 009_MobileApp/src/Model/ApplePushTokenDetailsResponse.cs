/*
 * Carries a status, a status code and a message, plus a push token payload. The three string
 * setters swap an assigned null for an empty string, so their getters return text.
 */
namespace MobileApp.Model
{
    public class ApplePushTokenDetailsResponse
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
        /// Creating the payload here means ResponseData is non-null on a fresh instance, so reading
        /// ResponseData.PushToken does not throw; assigning null to ResponseData later removes
        /// that.
        /// </summary>
        public ApplePushTokenDetailsResponse()
        {
            ResponseData = new ApplePushTokenResponse();
        }

        public ApplePushTokenResponse ResponseData { get; set; }
    }
}
