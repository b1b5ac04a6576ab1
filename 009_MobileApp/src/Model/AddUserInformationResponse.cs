/*
 * Carries the reply to an add-user-information call as a status, a status code, a message and a
 * payload object. Each string setter stores an empty string when given null, and each field starts
 * empty, so those three getters do not return null. ResponseData has no guard and stays null until
 * assigned.
 */
namespace MobileApp.Model
{
    public class AddUserInformationResponse
    {
        private string _Status = string.Empty;
        public string Status
        {
            get { return _Status; }
            set
            {
                // A null from the sender becomes an empty string, so callers can compare or show
                // Status without a null check.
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

        public UserInformationResponseData ResponseData { get; set; }
    }
}
