/*
 * Carries the details of one account: the BankAccountModel itself plus available balance, opening
 * date, address fields, a flag for showing mandate holders, mandates, last statement and any
 * third-party clause, alongside a MessageModel.
 */
using System;
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Responses
{
    public class GetBankAccountDetailsResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
        public BankAccountModel BankAccount { get; set; }
        public decimal AvailableBalance { get; set; }
        public DateTime OpeningDate { get; set; }
        public string StreetAndNumber { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string CountryIso { get; set; }
        public bool ShowMandateHolders { get; set; }
        /// <summary>
        /// Marked obsolete, so each use draws a compiler warning that points to Mandates, whose
        /// MandateModel items also carry a code, a description and a creation date.
        /// </summary>
        [Obsolete("use Mandates")]
        public Dictionary<string, string> MandateHolders { get; set; }
        public List<MandateModel> Mandates { get; set; }
        public string LastStatement { get; set; }
        public BankAccountThirdPartyClauseModel ThirdPartyClause { get; set; }
    }
}
