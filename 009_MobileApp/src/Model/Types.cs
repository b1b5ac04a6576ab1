/*
 * Four result categories; Success is 0, so it is also the enum's default value.
 */
namespace MobileApp.Model
{
    public enum Types
    {
        Success = 0,
        Error = 1,
        Warning = 2,
        Info = 3
    }
}
