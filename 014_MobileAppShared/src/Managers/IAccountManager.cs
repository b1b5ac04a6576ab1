using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace MobileApp.Shared.Managers;

/// <summary>
/// Holds the account lists that several views bind to; property changes notify those views.
/// </summary>
public interface IAccountManager : IManager, INotifyPropertyChanged
{
    /// <summary>
    /// Has a public setter, so more than Init can change it.
    /// </summary>
    public bool Initialized { get; set; }

    /// <summary>
    /// All accounts in one list, unordened.
    /// </summary>
    public ObservableCollection<BankAccountModel> Accounts { get; set; }

    /// <summary>
    /// AccountListItems
    /// </summary>
    public ObservableCollection<IListItem> AccountListItems { get; set; }

    /// <summary>
    /// Initialize all the properties that are used in different views to show bank accounts.
    /// </summary>
    public Task Init();
}
