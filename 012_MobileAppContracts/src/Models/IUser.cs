/*
 * The user's login name, name parts, email and role names, with a read-only full name built from
 * the first and last name.
 */
using System.Collections.Generic;

namespace MobileApp.Contracts.Models
{
    public interface IUser
    {
        string UserLoginName { get; set; }
        string UserFirstName { get; set; }
        string UserLastName { get; set; }
        string UserEmail { get; set; }
        List<string> Roles { get; set; }

        /// <summary>
        /// Concatenation of UserFirstName and UserLastName
        /// </summary>
        string FullName { get; }
    }
}
