using System.ComponentModel;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.Managers;

/// <summary>
/// Raises change notification, so bound views follow the selected card.
/// </summary>
public interface IAuthenticationManager : IManager, INotifyPropertyChanged
{
    /// <summary>
    /// The currently selected credit card.
    /// </summary>
    public CardInfoModel SelectedCard { get; set; }
}
