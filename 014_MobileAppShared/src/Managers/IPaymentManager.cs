/*
 * Holds mobile payment state: a payment id, the payment cards and the selected one, and balance
 * visibility. Its methods fetch the favorite card as a CardInfoModel, show balances for an
 * initiator page type and optional account numbers, hide them with a bool result, and stop a
 * session.
 */
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Models;

namespace MobileApp.Shared.Managers;

public interface IPaymentManager
    : IManager
{
    bool IsUserLoggedIn { get; }
    string PaymentId { get; set; }
    IEnumerable<MobilePaymentCardModel> Cards { get; set; }
    MobilePaymentCardModel SelectedCard { get; set; }
    bool AreBalancesVisible { get; set; }

    Task<CardInfoModel> GetFavoritePaymentCard();
    Task ShowBalances(Type initiatorPage, List<string> bankAccountNumbers = null);
    Task<bool> HideBalances();
    Task StopBancontactSession();
}
