/*
 * Status, code and message setters replace null with empty text, while ResponseData carries three
 * independent flags about phone, email and OTP state.
 */
namespace MobileApp.Model
{
    public class AddPhoneNumberResponse
    {
        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                if (value == null)
                    _Status = string.Empty;
                else
                    _Status = value;

            }
        }
        public string StatusCode
        {
            get
            {
                return _StatusCode;
            }
            set
            {
                if (value == null)
                    _StatusCode = string.Empty;
                else
                    _StatusCode = value;

            }
        }
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                if (value == null)
                    _Message = string.Empty;
                else
                    _Message = value;

            }
        }
        /// <summary>
        /// ResponseData has no guard and stays null until assigned, so check it before reading its
        /// flags.
        /// </summary>
        public AddPhoneNumberResponseData ResponseData { get; set; }

        #region PRODUCTION VARIABLE
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
        #endregion
    }

    public class AddPhoneNumberResponseData
    {
        /// <summary>
        /// Each flag defaults to false, so an unset flag cannot be told apart from a false one.
        /// </summary>
        public bool IsPhoneAdded { get; set; }
        public bool IsEmailAdded { get; set; }
        public bool IsOTPVerified { get; set; }
    }
}
