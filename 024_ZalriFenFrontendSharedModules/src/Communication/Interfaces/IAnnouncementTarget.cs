namespace ZalriFen.Frontend.Shared.Modules.Communication.Interfaces
{
    /// <summary>
    /// Where an announcement leads: a page of the app (AnnouncementTargetPage) or a web address
    /// (AnnouncementTargetUrl).
    /// </summary>
    public interface IAnnouncementTarget
    {
    }
}
