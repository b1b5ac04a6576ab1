/*
 * Carries one user name, which stays null until it is assigned.
 */
namespace MobileApp.Model
{
    public class GetAllUserResponse
    {
        public string UserName { get; set; }
    }
}
