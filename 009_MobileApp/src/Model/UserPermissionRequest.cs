/*
 * Asks for a user's permissions by merchant, terminal and a Type string, with the caller and
 * parent user id.
 */
using System;

namespace MobileApp.Model
{
    public class UserPermissionRequest
    {
        public string MerchantId { get; set; }
        public string TerminalId { get; set; }
        public string LoggedInUserName { get; set; }
        public string Type { get; set; }
        public int ParentUserId { get; set; }
    }
}
