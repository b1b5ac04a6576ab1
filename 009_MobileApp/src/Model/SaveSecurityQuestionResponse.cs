/*
 * Holds the result of saving a security question answer: an outer object with status, status code
 * and message text, plus a nested record with user id, question id, answer, active flag and
 * creation time. The string setters turn null into an empty string, so Status, StatusCode, Message
 * and Answer never read back as null, whether freshly built or after a null is assigned.
 * ResponseData has no such guard and stays null until set.
 */
using System;
namespace MobileApp.Model
{
    public class SaveSecurityQuestionResponse
    {
        string _Status = string.Empty;
        string _StatusCode = string.Empty;
        string _Message = string.Empty;
        
        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                // A null assignment is stored as string.Empty; any other value, including an empty
                // or whitespace string, is kept as given.
                if (value == null)
                {
                    _Status = string.Empty;
                }
                else
                {
                    _Status = value;
                }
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
                {
                    _StatusCode = string.Empty;
                }
                else
                {
                    _StatusCode = value;
                }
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
                {
                    _Message = string.Empty;
                }
                else
                {
                    _Message = value;
                }
            }
        }
        /// <summary>
        /// Plain auto-property with no null guard, so callers must check it for null before reading
        /// UserId or Answer.
        /// </summary>
        public SaveSecurityQuestionResponseData ResponseData { get; set; }
    }

    public class SaveSecurityQuestionResponseData
    {
        int _UserId;
        int _QuestionId;
        
       
        public int UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                // Both branches store the incoming value, so 0 and every other int, negatives
                // included, pass through unchanged.
                if (value == 0)
                {
                    _UserId = 0;
                }
                else
                {
                    _UserId = value;
                }
            }
        }

     
        public int QuestionId
        {
            get
            {
                return _QuestionId;
            }
            set
            {
                if (value == 0)
                {
                    _QuestionId = 0;
                }
                else
                {
                    _QuestionId = value;
                }
            }
        }
        string _Answer = string.Empty;
        
        public string Answer
        {
            get
            {
                return _Answer;
            }
            set
            {
                if (value == null)
                {
                    _Answer = string.Empty;
                }
                else
                {
                    _Answer = value;
                }
            }
        }
        public bool IsActive { get; set; }
        /// <summary>
        /// Holds DateTime.MinValue until assigned, since this is a non-nullable auto-property.
        /// </summary>
        public DateTime CreatedDate { get; set; }
    }
}
