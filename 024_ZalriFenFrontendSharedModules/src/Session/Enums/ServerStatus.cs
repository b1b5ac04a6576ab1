/*
 * Server availability states; Available is 0, so a default value reads as Available.
 */
namespace ZalriFen.Frontend.Shared.Modules.Session.Enums
{
    public enum ServerStatus
    {
        Available,
        UnavailableMaintenance,
        UnavailableMaxSessionsReached,
        Error,
    }
}
