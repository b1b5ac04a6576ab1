/*
 * Lists a user's registers, each with its id, name, MAC address and assignee, using a nested class
 * for the row type.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class UserCashTrackRegisterDetails
    {
        /// <summary>
        /// The list has no initializer, so it is null until set.
        /// </summary>
        public List<UserRegisterDetails> userRegisterDetails { get; set; }
        public class UserRegisterDetails
        { 
            public int RegisterId { get; set; }
            public string RegisterName { get; set; }
            public string MacAddress { get; set; }
            public string AssignTo { get; set; }
        }
    }
}
