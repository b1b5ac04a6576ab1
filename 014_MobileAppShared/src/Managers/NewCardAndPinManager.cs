using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using QuaroNo.Components;
using QuaroNo.Interfaces;

namespace MobileApp.Shared.Managers;

/// <summary>
/// Manager class for handling new card and PIN submission operations
/// </summary>
public partial class NewCardAndPinManager : ObservableCommunicationWrapper, INewCardAndPinManager
{
    #region Bindable Properties

    /// <summary>
    /// The new-card page shows its empty state as still fetching while this is false, so set it
    /// once the fetch finishes, even with no accounts.
    /// </summary>
    [ObservableProperty]
    public partial bool AccountsInitialized { get; set; }

    /// <summary>
    /// Starts null until assigned. Replacing the collection raises PropertyChanged, so the bound
    /// list picks up the new instance.
    /// </summary>
    [ObservableProperty]
    public partial ObservableCollection<IListItem> Accounts { get; set; }

    #endregion

    #region Constructor

    /// <summary>
    /// Manager constructor
    /// </summary>
    /// <param name="localizationService">Injected localization service for translations</param>
    public NewCardAndPinManager(ILocalizationService localizationService) : base(localizationService)
    {
    }

    #endregion
}
