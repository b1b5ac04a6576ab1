/*
 * Declares the card and PIN request part of this partial interface. It has account, customer and
 * office initialization tasks, card cost and free-card state, a credit limit choice, and
 * conditions. Request methods cover a new card, a replacement card, a PIN replacement and a new
 * credit card, and CancelCreditCardRequest sits beside them.
 */
using CommunityToolkit.Mvvm.Input;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;

namespace MobileApp.Shared.Managers;

public partial interface INewCardAndPinManager
    : IManager
{
    List<decimal> CreditCardLimits { get; set; }
    decimal? SelectedCreditCardLimit { get; set; }
    /// <summary>
    /// Get-only, so callers can read whether the card is credit but cannot set it here.
    /// </summary>
    bool CardIsCredit { get; }
    CardInfoModel Card { get; set; }
    BankAccountModel Account { get; set; }
    string CurrentUserName { get; set; }
    string AddressLine1 { get; set; }
    string AddressLine2 { get; set; }
    OfficeInfoModel MyOffice { get; set; }
    CardRenewalReason CardRenewalReason { get; set; }
    decimal CostsNewCard { get; set; }
    bool HasFreeCardsRemaining { get; set; }
    bool CardRenewalWithRisk { get; set; }
    ObservableCollection<ConditionModel> Conditions { get; set; }
    string CreditCentralUrl { get; set; }
    string PostConfirmationPath { get; set; }
    bool IsBusy { get; set; }
    Thickness MarginHack { get; set; }

    Task InitAccounts();
    Task InitCustomer();
    Task InitMyOffice();
    /// <summary>
    /// Takes whether the card is credit and the current card count. It returns nothing, so any
    /// computed cost has to land in state rather than in a return value.
    /// </summary>
    void UpdateCardCost(bool credit, int currentCardCount);
    Task RequestNewCard();
    Task RequestCardReplacement();
    Task RequestPinReplacement();
    void SetMarginHack(bool hackit = false);
    Task RequestNewCreditCard();
    void CancelCreditCardRequest();
}
