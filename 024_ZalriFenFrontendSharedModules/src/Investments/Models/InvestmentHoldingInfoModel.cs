/*
 * Holds one holding inside an investment: description, Isin, value, price data, year and historic
 * results, and the account and investment keys it sits under. Each money figure keeps its own
 * currency string.
 */
using System;
using QuaroNo.Interfaces;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Models
{
    public class InvestmentHoldingInfoModel : IListItem
    {
        public string BankAccountUserDescription { get; set; }
        public string Description { get; set; }
        public string Isin { get; set; }
        public decimal Value { get; set; }
        public string ValueCurrency { get; set; }
        public decimal? Price { get; set; }
        public string PriceCurrency { get; set; }
        public DateTime? PriceDate { get; set; }
        /// <summary>
        /// Amount is a double while every money field here is decimal, so combining it with Value
        /// or Price needs an explicit conversion.
        /// </summary>
        public double Amount { get; set; }
        public decimal? AveragePurchasePrice { get; set; }
        public string BankAccountNumber { get; set; }
        public decimal? YtdPercentage { get; set; }
        public decimal? YtdProfitLoss { get; set; }
        public string YtdProfitLossCurrency { get; set; }
        public decimal? HistoricPercentage { get; set; }
        public decimal? HistoricProfitLoss { get; set; }
        public string HistoricProfitLossCurrency { get; set; }
        public string InvestmentNumber { get; set; }
        public string InvestmentHashedId { get; set; }
    }
}
