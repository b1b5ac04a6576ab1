/*
 * URLs for the user account actions under /api/User/: sign-up, password sign-in, email
 * verification, password restore, status update, search and deletion. Each is rebuilt from
 * AppConfigurations.APIUri on every read.
 */
using Configuration = Application.Platform.Configurations.AppConfigurations;

namespace Application.Platform.Endpoints
{
    public static class UserEndpoints
    {
        /// <summary>
        /// DeleteUser builds the route ending in /api/User/Delete.
        /// </summary>
        public static string DeleteUser => $"{Configuration.APIUri}/api/User/Delete";

        public static string GetUsersBySearchParameter => $"{Configuration.APIUri}/api/User/GetUsersBySearchParameter";

        public static string SendRestoreUserPassword => $"{Configuration.APIUri}/api/User/SendRestoreUserPassword";

        public static string SendVerifyUserEmail => $"{Configuration.APIUri}/api/User/SendVerifyUserEmail";

        public static string SignInUserWithPassword => $"{Configuration.APIUri}/api/User/SignInUserWithPassword";

        public static string SignUpUser => $"{Configuration.APIUri}/api/User/SignUpUser";

        public static string UpdateUserStatus => $"{Configuration.APIUri}/api/User/UpdateUserStatus";
    }
}
