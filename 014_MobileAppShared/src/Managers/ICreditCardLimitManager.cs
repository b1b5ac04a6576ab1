/*
 * Holds a credit card limit change: the card, candidate limits and the selected one, a nullable
 * new limit, and activation date bounds. StartLimitChange takes the card to work on.
 */
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.Managers;

public interface ICreditCardLimitManager
    : IManager
{
    CreditCardInfoModel Card { get; set; }
    string CreditCentralUrl { get; set; }
    bool? AdjustTemporaryLimit { get; set; }
    decimal? NewLimit { get; set; }
    DateTime? ActivationStartDate { get; set; }
    DateTime? ActivationEndDate { get; set; }
    List<decimal> CreditCardLimits { get; set; }
    decimal? SelectedLimit { get; set; }
    DateTime ActivationStartDateMin { get; set; }
    DateTime ActivationStartDateMax { get; set; }
    /// <summary>
    /// The minimum period is counted in days and the maximum in months, so the two cannot be
    /// compared without converting units.
    /// </summary>
    int ActivationPeriodDaysMin { get; set; }
    int ActivationPeriodMonthsMax { get; set; }
    bool CanChangeActivationStartDate { get; set; }

    Task StartLimitChange(CreditCardInfoModel creditCard);
}
