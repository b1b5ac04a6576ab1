/*
 * Holds the selected announcement and flags marking whether announcements and favorites are
 * initialized.
 */
using ZalriFen.Frontend.Shared.Modules.Communication.Models;

namespace MobileApp.Shared.Managers;

public interface IOverviewManager
    : IManager
{
    AnnouncementModel SelectedAnnouncement { get; set; }
    bool AnnouncementsInitialized { get; set; }
    bool FavoritesInitialized { get; set; }
}
