/*
 * Route names for user accounts: deletion, sending password restore and email verification,
 * search, sign-in with password, sign-up and status updates. nameof keeps each value equal to its
 * identifier.
 */
namespace Application.Shared.Routes
{
    public static class UserRoutes
    {
        public const string Delete = nameof(Delete);
        public const string SendRestoreUserPassword = nameof(SendRestoreUserPassword);
        public const string SendVerifyUserEmail = nameof(SendVerifyUserEmail);
        public const string GetUsersBySearchParameter = nameof(GetUsersBySearchParameter);
        public const string SignInUserWithPassword = nameof(SignInUserWithPassword);
        public const string SignUpUser = nameof(SignUpUser);
        public const string UpdateUserStatus = nameof(UpdateUserStatus);
    }
}
