using System.Collections.ObjectModel;
using System.ComponentModel;
using QuaroNo.Interfaces;

namespace MobileApp.Shared.Managers;

/// <summary>
/// Interface for managing new card and PIN submission
/// </summary>
public partial interface INewCardAndPinManager : INotifyPropertyChanged, ICommunicationWrapper
{
    #region Properties

    /// <summary>
    /// Initializer for whether the accounts have been fetched or not
    /// </summary>
    bool AccountsInitialized { get; set; }

    /// <summary>
    /// Accounts available for the new card
    /// </summary>
    ObservableCollection<IListItem> Accounts { get; set; }

    #endregion
}
