/*
 * Holds a password change reply: the null-to-empty status triple and the user name and email it
 * applied to.
 */
namespace MobileApp.Model
{
    public class UpdatePasswordChangeforTap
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
        /// This is null until assigned, and the Username and EmailId inside have no null guard.
        /// </summary>
        public UpdatePasswordChangeforTapResponseData ResponseData { get; set; }
    }

    public class UpdatePasswordChangeforTapResponseData
    {
        /// <summary>
        /// Username is spelled here with a lower-case n, unlike UserName in TokenRequest.
        /// </summary>
        public string Username { get; set; }
        public string EmailId { get; set; }
    }
}
