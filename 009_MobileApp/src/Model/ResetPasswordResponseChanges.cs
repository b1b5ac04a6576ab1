/*
 * Wraps the reply to a password reset: three status strings with null-to-empty setters and a data
 * object describing the affected user. The backing fields start empty, so Status, StatusCode and
 * Message read "" on a new instance and after any null assignment. ResponseData is unguarded and
 * stays null until set.
 */
using System;

namespace MobileApp.Model
{
    public class ResetPasswordResponseChanges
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

        public ResetPasswordResponseData ResponseData { get; set; }

        #endregion

        #region "Private Variable"
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
        #endregion

        #region "Constructor"
        /// <summary>
        /// The only constructor; the field initializers have already run when its empty body
        /// executes.
        /// </summary>
        public ResetPasswordResponseChanges()
        {
            //Blank Constructor.
        }
        #endregion

    }

    /// <summary>
    /// CreateDate and ExpiryDate are non-nullable DateTime, so an omitted value reads as
    /// DateTime.MinValue rather than null; compare against that when checking for absence.
    /// </summary>
    public class ResetPasswordResponseData
    {
        #region "Public Property"

        public string Username { get; set; }
        public bool IsSubUser { get; set; }
        public bool IsPasswordReset { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ExpiryDate { get; set; }

        #endregion
    }
}
