/*
 * Returns a list of role permissions with the status triple, a language and a separate permission
 * denied message.
 */
using System.Collections.Generic;
using System.Web;

namespace MobileApp.Model
{
    public class UpdateRolePermissionResponse
    {
        public string Language { get; set; }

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
        /// Like the status strings, this turns null into an empty string, but Language above has no
        /// guard and can read null.
        /// </summary>
        public string PermissionDeniedMessage
        {
            get { return _PermissionDeniedMessage; }
            set { _PermissionDeniedMessage = value ?? string.Empty; }
        }

        private string _PermissionDeniedMessage = string.Empty;
        /// <summary>
        /// The list is not created here, so it is null rather than empty until assigned.
        /// </summary>
        public List<RolePermisionResponse> ResponseData { get; set; }
    }
}
