/*
 * Enumerates kinds of remote calls, from data and media downloads to app, form, notification and
 * map requests.
 */
namespace MobileApp.Logic.Services
{
    public enum CallKind
    {
        DataVersion,
        DataContent,
        DownloadPicture,
        DownloadVideo,
        DownloadSound,
        AllApps,
        AllDemoApps,
        SendForm,
        CreateNotification,
        GetApp,
        GetDemoApp,
        GetMapRoute,
        GetAvailableLinkablePages
    }
}
