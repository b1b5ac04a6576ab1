using System.Collections.Generic;
using System.Threading.Tasks;
using MobileApp.Shared.Models.Accounts.Details.Actions;
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Responses;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace MobileApp.Shared.Services
{
    /// <summary>
    /// Service to handle bank account actions.
    /// </summary>
    public interface IBankAccountService
    {
        /// <summary>
        /// Clear the in-memory cache.
        /// </summary>
        void ClearCache();

        /// <summary>
        /// Get a list of bank accounts.
        /// </summary>
        /// <param name="categories">Optional category filter</param>
        Task<IEnumerable<BankAccountModel>> GetAccounts(params BankAccountCategory[] categories);

        /// <summary>
        /// Get a list of bank accounts from the in-memory cache. If no cache exists, execute a new request.
        /// </summary>
        /// <param name="categories">Optional category filter</param>
        Task<IEnumerable<BankAccountModel>> GetAccountsCached(params BankAccountCategory[] categories);

        /// <summary>
        /// Get a bank account by its IBAN.
        /// </summary>
        /// <param name="iban">IBAN</param>
        Task<BankAccountModel> GetAccountByIban(string iban);

        /// <summary>
        /// Get a list of bank accounts by their IBANs.
        /// </summary>
        /// <param name="ibans">IBANs</param>
        Task<IEnumerable<BankAccountModel>> GetAccountsByIbans(IEnumerable<string> ibans);

        /// <summary>
        /// Get a bank account's details.
        /// </summary>
        /// <param name="iban">IBAN</param>
        Task<ControllerResult<GetBankAccountDetailsResponse>> GetAccountDetails(string iban);

        /// <summary>
        /// Get a list of default actions for a given bank account.
        /// There is no guarantee these actions are available or allowed for the given account.
        /// </summary>
        /// <param name="account">Bank account</param>
        ICollection<AccountAction> GetAccountActions(BankAccountModel account);

        /// <summary>
        /// Update a bank account's user description.
        /// </summary>
        /// <param name="iban">IBAN</param>
        /// <param name="description">User description</param>
        Task<ControllerResult<ModifyBankAccountUserDescriptionResponse>> ModifyBankAccountUserDescription(string iban, string description);

        /// <summary>
        /// Get fiscal ceiling limit and balance.
        /// </summary>
        /// <param name="iban">IBAN</param>
        Task<GetFiscalInfoResponse> GetFiscalCeilingInfo(string iban);

        /// <summary>
        /// Start signing flow to raise fiscal ceilling.
        /// </summary>
        /// <param name="iban">IBAN</param>
        /// <param name="raisedAmount">Raised amount</param>
        /// <param name="challenge">Crypto challenge</param>
        /// <param name="installationFileName">Installation file name</param>
        /// <param name="installationFileBytes">Installation file bytes</param>
        Task<ControllerResult<RaiseFiscalCeilingSignStartResponse>> RaiseFiscalCeilingSignStart(string iban, decimal raisedAmount,
            string challenge, string installationFileName, byte[] installationFileBytes);

        /// <summary>
        /// Finish signing flow to raise fiscal ceilling.
        /// </summary>
        /// <param name="signStartResponse">Response of start of signing flow</param>
        /// <param name="pin">PIN or itsme verification code</param>
        /// <param name="authenticationMethod">Authentication method</param>
        Task<ControllerResult<RaiseFiscalCeilingSignFinishResponse>> RaiseFiscalCeilingSignFinish(RaiseFiscalCeilingSignStartResponse signStartResponse, string pin, 
            AuthenticationMethod authenticationMethod);
    }
}
