/*
 * Holds direct debit state: an action type and a refusal status, both nullable and so possibly
 * unset, the selected direct debit, and two description strings.
 */
using MobileApp.Shared.Models.Accounts.Details.Actions.DirectDebit;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;

namespace MobileApp.Shared.Managers;

public interface IDirectDebitManager
    : IManager
{
    DirectDebitActionType? Type { get; set; }
    DirectDebitModel SelectedDirectDebit { get; set; }
    DirectDebitRefusalStatus? RefuseStatus { get; set; }
    string FromDescription { get; set; }
    string DirectDebitTypeDescription { get; set; }
}
