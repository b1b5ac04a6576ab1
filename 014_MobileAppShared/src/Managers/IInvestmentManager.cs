/*
 * Holds investment state: an extended observable list of IListItem entries, the selected
 * portfolio, investment, account and holding, and a command to open the investment app. Init and
 * InitAccountDetails are the two initialization tasks.
 */
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Models.Common;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;

namespace MobileApp.Shared.Managers;

public interface IInvestmentManager
    : IManager
{
    ExtendedObservableCollection<IListItem> Investments { get; set; }
    PortfolioInfoModel SelectedPortfolio { get; set; }
    InvestmentInfoModel SelectedInvestment { get; set; }
    InvestmentBankAccountInfoModel SelectedInvestmentAccount { get; set; }
    InvestmentHoldingInfoModel SelectedInvestmentHolding { get; set; }
    IAsyncRelayCommand OpenInvestmentAppCommand { get; }
    bool IsInvestAtSelvezoEnabled { get; }

    Task Init();
    Task InitAccountDetails();
}
