/*
 * Holds the MyOffices sequence, the selected announcement, the account messages were initialized
 * for, and initialized flags. GetMyOffices returns a bare Task, so callers of this interface see
 * its results only through properties.
 */
using ZalriFen.Frontend.Shared.Modules.Communication.Models;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;

namespace MobileApp.Shared.Managers;

public interface ICommunicationManager
    : IManager
{
    IEnumerable<OfficeInfoModel> MyOffices { get; set; }
    UserAccountSelectionModel MessagesInitializedUserAccount { get; set; }
    bool DocumentsInitialized { get; set; }
    bool OfficesInitialized { get; set; }
    AnnouncementModel SelectedAnnouncement { get; set; }

    Task GetMyOffices();
}
