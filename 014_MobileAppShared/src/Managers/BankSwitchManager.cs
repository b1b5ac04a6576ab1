/*
 * Holds a bank switch while the user fills it in, and derives the overview texts and the step
 * count from the choices. StartBankSwitch clears earlier choices with Reset, loads the bank's
 * switch configuration and the eligible accounts, then opens the first page. Setting a holder
 * name, account number, date or option raises change notices for the matching Overview text. The
 * answer on whether the other account is a checking account also updates ShowExtendedOverview and
 * MaxProgress.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace MobileApp.Shared.Managers;

/// <summary>
/// A bank switch being filled in: the account it is for, the other bank's account and
/// holder, the date and what is taken over; the overview texts follow the choices.
/// </summary>
public partial class BankSwitchManager(IBankSwitchService bankSwitchService) : ObservableObject, IBankSwitchManager
{
    [ObservableProperty]
    public partial IEnumerable<BankAccountModel> BankAccounts { get; set; } = [];

    [ObservableProperty]
    public partial Type InitiatorPage { get; set; }

    [ObservableProperty]
    public partial DateTime EarliestSwitchDate { get; set; }

    [ObservableProperty]
    public partial DateTime LatestSwitchDate { get; set; }

    [ObservableProperty]
    public partial List<DateTime> PossibleSwitchDates { get; set; } = [];

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OverviewHolderName))]
    public partial string HolderFirstName { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OverviewHolderName))]
    public partial string HolderLastName { get; set; }

    /// <summary>
    /// Null means not yet answered. Only true counts as a checking account, so null and false both
    /// give 6 steps.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowExtendedOverview), nameof(MaxProgress))]
    public partial bool? OtherAccountIsCheckingAccount { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OverviewHolderAccountNumber))]
    public partial string OtherAccountNumber { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OverviewSwitchDate))]
    public partial DateTime? SwitchDate { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OverviewTakeOverPaymentOrders))]
    public partial bool TakeOverPaymentOrders { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OverviewCloseOldAccount))]
    public partial bool CloseOldAccount { get; set; }

    /// <summary>
    /// Null and false both leave creditors out of OverviewInform.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OverviewInform))]
    public partial bool? InformCreditors { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OverviewInform))]
    public partial bool? InformDebitors { get; set; }

    [ObservableProperty]
    public partial bool HasAgreedToConditions { get; set; }

    [ObservableProperty]
    public partial BankAccountModel BankAccount { get; set; }

    /// <summary>
    /// A checking account brings payment orders and whom to inform into the switch.
    /// </summary>
    public bool ShowExtendedOverview => OtherAccountIsCheckingAccount == true;

    /// <summary>
    /// Trim drops the joining space when a part is missing; a first name with a null last name
    /// gives just the first name.
    /// </summary>
    public string OverviewHolderName => $"{HolderFirstName} {HolderLastName}".Trim();

    public string OverviewHolderAccountNumber => UtilFormatting.FormatAccountNumber(OtherAccountNumber);

    /// <summary>
    /// With no date chosen the overview shows an empty text instead of formatting a value.
    /// </summary>
    public string OverviewSwitchDate => SwitchDate == null ? string.Empty : UtilFormatting.FormatDate(SwitchDate.Value, UtilFormatting.DateTimeFormat.DdMMyyyy);

    public string OverviewTakeOverPaymentOrders => TakeOverPaymentOrders ? AppResources.general_yes : AppResources.general_no;

    public string OverviewCloseOldAccount => CloseOldAccount ? AppResources.general_yes : AppResources.general_no;

    /// <summary>
    /// Each flag that is true adds its text, joined by a comma. With creditors true and debitors
    /// null only the creditors text shows. When neither is true, DefaultIfEmpty shows general_no.
    /// </summary>
    public string OverviewInform => string.Join(", ", new[]
    {
        InformCreditors == true ? AppResources.bank_switch_overview_inform_creditors : null,
        InformDebitors == true ? AppResources.bank_switch_overview_inform_debitors : null
    }.Where(text => text != null).DefaultIfEmpty(AppResources.general_no));

    /// <summary>
    /// Steps: account type, number, holder, date, closing, conditions; a checking account adds
    /// payment orders and informing.
    /// </summary>
    public int MaxProgress => ShowExtendedOverview ? 8 : 6;

    /// <summary>
    /// Starts afresh from the given page: the bank's dates, then the account choice (when no account
    /// was given and there are several) or the account type; a switch the bank refuses shows why.
    /// </summary>
    public async Task StartBankSwitch(Type initiatorPage, BankAccountModel bankAccount = null)
    {
        // Reset runs first so nothing from an earlier switch carries over. It also sets
        // BankAccount to null, which is why the given account is stored after it.
        Reset();
        InitiatorPage = initiatorPage;
        BankAccount = bankAccount;

        var config = await bankSwitchService.GetBankSwitchConfiguration();
        // On an error or a switch disabled for the user, the accounts and dates stay as Reset or
        // earlier runs left them.
        if (config.HasError || !config.Response.IsBankSwitchEnabledForUser)
        {
            await NavigationUtils.Navigate("BankSwitchRefusedPage");
            return;
        }

        EarliestSwitchDate = config.Response.PreferredBankSwitchDateMin;
        LatestSwitchDate = config.Response.PreferredBankSwitchDateMax;
        // A null list of enabled dates becomes an empty list.
        PossibleSwitchDates = config.Response.PreferredBankSwitchDateEnabledDates ?? [];

        // ToList lets Count and First below read a list instead of enumerating the returned
        // sequence again.
        BankAccounts = (await bankSwitchService.GetEligibleAccounts()).ToList();
        // A given account is kept. Otherwise exactly one eligible account is picked; with zero or
        // several, BankAccount stays null.
        BankAccount ??= BankAccounts.Count() == 1 ? BankAccounts.First() : null;

        // A null account sends the user to choose one first; otherwise the flow goes straight to
        // the account type step.
        await NavigationUtils.Navigate(BankAccount == null ? "BankSwitchAccountSelectionPage" : "BankSwitchAccountTypePage");
    }

    public void CancelBankSwitch()
    {
        Reset();
    }

    /// <summary>
    /// EarliestSwitchDate and LatestSwitchDate are left as they are. StartBankSwitch sets them
    /// again after a successful configuration call.
    /// </summary>
    public void Reset()
    {
        BankAccounts = [];
        InitiatorPage = null;
        PossibleSwitchDates = [];
        HolderFirstName = null;
        HolderLastName = null;
        OtherAccountIsCheckingAccount = null;
        OtherAccountNumber = null;
        SwitchDate = null;
        TakeOverPaymentOrders = false;
        CloseOldAccount = false;
        InformCreditors = null;
        InformDebitors = null;
        HasAgreedToConditions = false;
        BankAccount = null;
    }
}
