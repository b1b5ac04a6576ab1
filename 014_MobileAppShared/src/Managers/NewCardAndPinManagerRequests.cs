/*
 * Holds the state of the requests for a new card, a replacement card, a new PIN and a new credit
 * card, and hands each request to its signer. Pages fill it through InitAccounts, InitCustomer and
 * InitMyOffice, and set Card, Account, the renewal reason and PostConfirmationPath. Each Request
 * method then prepares the matching signer with those values and calls Sign, which keeps IsBusy
 * set while signing runs. The runtime type of Card chooses between the debit and the credit
 * signers. Reset and CancelCreditCardRequest clear the choices between requests.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;

namespace MobileApp.Shared.Managers;

/// <summary>
/// The requests for a new card, a replacement card or a new PIN (debit or credit), with what their
/// pages show: the accounts, the cost, the customer's address and office.
/// </summary>
public partial class NewCardAndPinManager
{
    private readonly IBankAccountService _bankAccountService;
    private readonly ISettingsService _settingsService;
    private readonly IOfficeService _officeService;
    private readonly INewCardSigner _newCardSigner;
    private readonly INewCardPinSigner _newCardPinSigner;
    private readonly ICardReplacementSigner _cardReplacementSigner;
    private readonly INewCreditCardSigner _newCreditCardSigner;
    private readonly INewCreditCardPinSigner _newCreditCardPinSigner;
    private readonly ICreditCardReplacementSigner _creditCardReplacementSigner;

    public NewCardAndPinManager(ILocalizationService localizationService, IBankAccountService bankAccountService, ISettingsService settingsService, IOfficeService officeService,
        INewCardSigner newCardSigner, INewCardPinSigner newCardPinSigner, ICardReplacementSigner cardReplacementSigner,
        INewCreditCardSigner newCreditCardSigner, INewCreditCardPinSigner newCreditCardPinSigner, ICreditCardReplacementSigner creditCardReplacementSigner)
        : this(localizationService)
    {
        _bankAccountService = bankAccountService;
        _settingsService = settingsService;
        _officeService = officeService;
        _newCardSigner = newCardSigner;
        _newCardPinSigner = newCardPinSigner;
        _cardReplacementSigner = cardReplacementSigner;
        _newCreditCardSigner = newCreditCardSigner;
        _newCreditCardPinSigner = newCreditCardPinSigner;
        _creditCardReplacementSigner = creditCardReplacementSigner;
    }

    [ObservableProperty]
    public partial List<decimal> CreditCardLimits { get; set; } = [];

    [ObservableProperty]
    public partial decimal? SelectedCreditCardLimit { get; set; }

    /// <summary>
    /// True only for a credit card; the attribute on Card raises a change for this property
    /// whenever Card changes.
    /// </summary>
    public bool CardIsCredit => Card is CreditCardInfoModel;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CardIsCredit))]
    public partial CardInfoModel Card { get; set; }

    [ObservableProperty]
    public partial BankAccountModel Account { get; set; }

    [ObservableProperty]
    public partial string CurrentUserName { get; set; }

    [ObservableProperty]
    public partial string AddressLine1 { get; set; }

    [ObservableProperty]
    public partial string AddressLine2 { get; set; }

    [ObservableProperty]
    public partial OfficeInfoModel MyOffice { get; set; }

    [ObservableProperty]
    public partial CardRenewalReason CardRenewalReason { get; set; }

    [ObservableProperty]
    public partial decimal CostsNewCard { get; set; }

    [ObservableProperty]
    public partial bool HasFreeCardsRemaining { get; set; }

    [ObservableProperty]
    public partial bool CardRenewalWithRisk { get; set; }

    [ObservableProperty]
    public partial ObservableCollection<ConditionModel> Conditions { get; set; } = [];

    [ObservableProperty]
    public partial string CreditCentralUrl { get; set; }

    [ObservableProperty]
    public partial string PostConfirmationPath { get; set; }

    [ObservableProperty]
    public partial bool IsBusy { get; set; }

    [ObservableProperty]
    public partial Thickness MarginHack { get; set; }

    /// <summary>
    /// The accounts on which the user may ask for a debit or credit card.
    /// </summary>
    public async Task InitAccounts()
    {
        // The accounts come from the cached account call, made through CommunicateAsync.
        var accounts = await CommunicateAsync(() => _bankAccountService.GetAccountsCached());
        // Only accounts that grant RequestNewCard or RequestNewCreditCard are listed; an account
        // with null rights is left out. The row for the account already chosen starts selected,
        // and each row is titled by the user's description, or else by the type description.
        Accounts = new ObservableCollection<IListItem>(accounts
            .Where(account => account.AccessRights?.Any(right => right is BankAccountAccessRight.RequestNewCard or BankAccountAccessRight.RequestNewCreditCard) ?? false)
            .Select(account => new SelectableListItem<BankAccountModel>(account, account == Account) { Title = account.UserDescription ?? account.TypeDescription, Description = account.BankAccountNumberIban }));
        // Set only after the list is built.
        AccountsInitialized = true;
    }

    /// <summary>
    /// The name and address the card is sent to.
    /// </summary>
    public async Task InitCustomer()
    {
        var response = await CommunicateAsync(_settingsService.GetCustomerInfo);
        var customer = response?.CustomerInfo;
        // A failed or empty answer leaves the name and address as they were.
        if (customer == null)
        {
            return;
        }

        // Trim drops the stray space when the first or last name is missing.
        CurrentUserName = $"{customer.Name} {customer.LastName}".Trim();
        // Blank parts are left out, so a missing bus number gives street and number separated by
        // one space, with no trailing gap.
        AddressLine1 = string.Join(" ", new[] { customer.Street, customer.StreetNumber, customer.Bus }.Where(part => !string.IsNullOrWhiteSpace(part)));
        AddressLine2 = string.Join(" ", new[] { customer.ZipCode, customer.Residence }.Where(part => !string.IsNullOrWhiteSpace(part)));
    }

    public async Task InitMyOffice()
    {
        var result = await CommunicateAsync(_officeService.GetMyOffices);
        // The first of the user's offices is shown; an error or an empty list gives null.
        MyOffice = result.HasError ? null : result.Response.Offices?.FirstOrDefault();
    }

    /// <summary>
    /// A user without cards of the kind gets the first one free; otherwise the account's cost for
    /// the kind applies.
    /// </summary>
    public void UpdateCardCost(bool credit, int currentCardCount)
    {
        // Example: with 0 cards of the kind the cost is 0; with 2 credit cards and an account
        // whose CostNewCreditCard is 15, the cost is 15. No account gives 0.
        HasFreeCardsRemaining = currentCardCount == 0;
        CostsNewCard = HasFreeCardsRemaining ? 0 : credit ? Account?.CostNewCreditCard ?? 0 : Account?.CostNewDebitCard ?? 0;
    }

    public Task RequestNewCard()
    {
        // The signer is prepared before signing starts; with no account, a null IBAN is passed.
        _newCardSigner.Prepare(Account?.BankAccountNumberIban, PostConfirmationPath);
        return Sign(_newCardSigner);
    }

    public Task RequestCardReplacement()
    {
        switch (Card)
        {
            case CreditCardInfoModel creditCard:
                // A credit card is replaced on the chosen account, or on the card's own account
                // when none is chosen; a debit card replacement takes no account.
                _creditCardReplacementSigner.Prepare(creditCard, CardRenewalReason, CardRenewalWithRisk, Account ?? creditCard.BankAccount);
                return Sign(_creditCardReplacementSigner);
            case DebitCardInfoModel debitCard:
                _cardReplacementSigner.Prepare(debitCard, CardRenewalReason, CardRenewalWithRisk);
                return Sign(_cardReplacementSigner);
            default:
                // Any other card, or no card, ends at once without signing.
                return Task.CompletedTask;
        }
    }

    public Task RequestPinReplacement()
    {
        switch (Card)
        {
            case CreditCardInfoModel creditCard:
                _newCreditCardPinSigner.Prepare(creditCard);
                return Sign(_newCreditCardPinSigner);
            case DebitCardInfoModel debitCard:
                _newCardPinSigner.Prepare(debitCard);
                return Sign(_newCardPinSigner);
            default:
                return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Signs the credit card request on the chosen account with the chosen limit.
    /// </summary>
    public Task RequestNewCreditCard()
    {
        // Without an account or a chosen limit, nothing is signed.
        if (Account == null || SelectedCreditCardLimit == null)
        {
            return Task.CompletedTask;
        }

        _newCreditCardSigner.Prepare(Account, PostConfirmationPath, SelectedCreditCardLimit.Value);
        return Sign(_newCreditCardSigner);
    }

    public void SetMarginHack(bool hackit = false)
    {
        // The same 1-unit bottom-margin toggle as in ProfileManager.
        MarginHack = hackit ? new Thickness(0, 0, 0, 1) : new Thickness(0);
    }

    public void CancelCreditCardRequest()
    {
        // Clears only the credit card choices; the account and the card stay for the other
        // requests.
        CreditCardLimits = [];
        SelectedCreditCardLimit = null;
        Conditions = [];
    }

    public void Reset()
    {
        // Clears the credit card choices first, then the rest; the name, address and office are
        // kept.
        CancelCreditCardRequest();
        Accounts = [];
        AccountsInitialized = false;
        Card = null;
        Account = null;
        CardRenewalReason = default;
        CardRenewalWithRisk = false;
        CostsNewCard = 0;
        HasFreeCardsRemaining = false;
        PostConfirmationPath = null;
        IsBusy = false;
    }

    private async Task Sign(ISigner signer)
    {
        // IsBusy covers the whole signing and is cleared in finally, even when signing throws.
        IsBusy = true;
        try
        {
            await signer.StartSigning();
        }
        finally
        {
            IsBusy = false;
        }
    }
}
