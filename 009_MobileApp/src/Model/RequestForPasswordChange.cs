/*
 * Carries a password change request; ID is a Guid, so an unset value is Guid.Empty, and
 * ParentUserId defaults to 0.
 */
using System;

namespace MobileApp.Model
{
    public class RequestForPasswordChange
    {
       public Guid ID { get; set; }
       public string LoggedInUsername { get; set; }
       public string RequestType { get; set; }
       public string NewPassword { get; set; }
       public string AppName { get; set; }
       public int ParentUserId { get; set; }
    }
}
