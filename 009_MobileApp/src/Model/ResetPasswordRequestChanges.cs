/*
 * Four plain values for a password reset; unset strings are null and ParentUserId is 0.
 */
namespace MobileApp.Model
{
    public class ResetPasswordRequestChanges
    {
        public string LoggedInUsername { get; set; }
        public string NewPassword { get; set; }
        public string AppName { get; set; }
        public int ParentUserId { get; set; }
    }
}
