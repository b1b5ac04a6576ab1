/*
 * Status envelope for a password change reply whose ResponseData is typed as
 * ForgetOrResetPasswordRequest. The three strings fall back to empty on null through their setters
 * and start empty through field initializers, so they never read back as null; ResponseData has no
 * guard and is null until assigned.
 */
namespace MobileApp.Model
{
    public class ResponseForPasswordChange
    {
        #region "Public Property"

        public string Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                if (value == null)
                {
                    this._Status = string.Empty;
                }
                else
                {
                    this._Status = value;
                }
            }
        }

        public string StatusCode
        {
            get
            {
                return this._StatusCode;
            }
            set
            {
                if (value == null)
                {
                    this._StatusCode = string.Empty;
                }
                else
                {
                    this._StatusCode = value;
                }
            }
        }

        public string Message
        {
            get
            {
                return this._Message;
            }
            set
            {
                if (value == null)
                {
                    this._Message = string.Empty;
                }
                else
                {
                    this._Message = value;
                }
            }
        }

        /// <summary>
        /// Typed as ForgetOrResetPasswordRequest, so the payload has whatever shape that class
        /// declares.
        /// </summary>
        public ForgetOrResetPasswordRequest ResponseData { get; set; }

        #endregion

        #region "Private Variable"
        /// <summary>
        /// Declared after the properties, yet initialized before the constructor body runs.
        /// </summary>
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
        #endregion
       #region "Constructor"
        public ResponseForPasswordChange()
        {
            //Blank Constructor.
        }
        #endregion
    }
}
