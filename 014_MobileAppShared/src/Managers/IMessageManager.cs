/*
 * Declares only the selected communication message, on top of the Reset and change notification
 * from IManager.
 */
using ZalriFen.Frontend.Shared.Modules.Communication.Models;

namespace MobileApp.Shared.Managers;

public interface IMessageManager
    : IManager
{
    CommunicationMessageModel SelectedMessage { get; set; }
}
