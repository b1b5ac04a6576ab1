/*
 * Holds the result of a permission check for a cash tracking user: the status envelope, identity,
 * role, admin and owner flags, cash drawer access flags and the user's registers. Five string
 * properties turn a null assignment into an empty string, so their getters never return null. The
 * other properties store what they are given.
 */
using System.Collections.Generic;

namespace MobileApp.Model.CashTrackingModel
{
    public class CheckPermissionResponse
    {
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
        private string _DevicePIN = string.Empty;
        private string _RoleName = string.Empty;
        private bool _IsAdmin;
        private bool _IsOwner;
        private string _EmailId = string.Empty;
        private string _UserName = string.Empty;
        private int _RoleID;
        private int _ParentUserId;

        public string Status
        {
            get { return _Status; }
            // Assigning null stores string.Empty; the same rule applies to UserName, EmailId,
            // StatusCode and Message below.
            set { if (value == null) { _Status = string.Empty; } else { _Status = value; } }
        }
        public string UserName
        {
            get { return _UserName; }
            set { if (value == null) { _UserName = string.Empty; } else { _UserName = value; } }
        }
        public string EmailId
        {
            get { return _EmailId; }
            set { if (value == null) { _EmailId = string.Empty; } else { _EmailId = value; } }
        }
        public string StatusCode
        {
            get { return _StatusCode; }
            set { if (value == null) { _StatusCode = string.Empty; } else { _StatusCode = value; } }
        }
        public string Message
        {
            get { return _Message; }
            set { if (value == null) { _Message = string.Empty; } else { _Message = value; } }
        }
        public bool AccessToCashDrawer { get; set; }
        public bool AccessToCashInOut { get; set; }
        public int UserId { get; set; }
        /// <summary>
        /// Starts as string.Empty, but both branches store the incoming value, so assigning null
        /// makes the getter return null, unlike Status. DevicePIN behaves the same way.
        /// </summary>
        public string RoleName
        {
            get
            {
                return _RoleName;
            }
            set
            {
                if (value == null)
                {
                    _RoleName = value;
                }
                else
                {
                    _RoleName = value;
                }
            }
        }

        public int RoleID
        {
            get { return _RoleID; }
            // Both branches store the value, so any int, including 0 or a negative number, is kept
            // as given. ParentUserId behaves the same way.
            set { if (value == 0) { _RoleID = value; } else { _RoleID = value; } }

        }

        public string DevicePIN
        {
            get
            {
                return _DevicePIN;
            }
            set
            {
                if (value == null)
                {
                    _DevicePIN = value;
                }
                else
                {
                    _DevicePIN = value;
                }
            }
        }
        public bool IsAdmin
        {
            get
            {
                return _IsAdmin;
            }
            // Either branch ends with _IsAdmin equal to the value passed, so the setter acts as a
            // plain assignment. IsOwner follows the same pattern.
            set
            {
                if (value == false)
                {
                    _IsAdmin = false;
                }
                else
                {
                    _IsAdmin = value;
                }
            }
        }

        public bool IsOwner
        {
            get { return _IsOwner; }
            set { if (value == false)
                {
                    _IsOwner = false;
                }
                else
                {
                    _IsOwner = value;
                }
            }
        }

        public int ParentUserId
        {
            get { return _ParentUserId; }
            set { if (value == 0) { _ParentUserId = value; } else { _ParentUserId = value; } }
        }
        /// <summary>
        /// Null until assigned, because no default list is created.
        /// </summary>
        public List<RegisterDetail> registerDetails { get; set; }
    }
}
