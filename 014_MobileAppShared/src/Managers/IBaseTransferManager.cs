using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace MobileApp.Shared.Managers;

/// <summary>
/// Holds the transfer form state: source account, possible destinations and amount, on top of
/// statement handling.
/// </summary>
public interface IBaseTransferManager : IStatementManager, IManager, INotifyPropertyChanged
{
    public IBeneficiaryManager BeneficiaryManager { get; set; }

    public bool Initialized { get; set; }

    public ObservableCollection<BankAccountModel> FromAccounts { get; set; }

    public ObservableCollection<BankAccountModel> ToAccounts { get; set; }

    /// <summary>
    /// Grouped by a string key, so a list can show beneficiaries under headed sections.
    /// </summary>
    public ObservableCollection<IGrouping<string, BeneficiaryModel>> Beneficiaries { get; set; }

    public BankAccountModel FromAccount { get; set; }

    public BankAccountModel ToAccount { get; set; }

    public BeneficiaryModel ToBeneficiary { get; set; }

    /// <summary>
    /// Represents the not yet saved of OEB beneficiary
    /// </summary>
    public BeneficiaryModel ToUnknown { get; set; }

    /// <summary>
    /// To indicate whether we should save the ToUnknown Beneficiary, true means we save, false means we only use it for the transaction
    /// </summary>
    public bool ShouldSaveUnknown { get; set; }

    /// <summary>
    /// Not nullable, so an amount that was never entered reads as 0.
    /// </summary>
    public decimal Amount { get; set; }

    public Task Init();
}
